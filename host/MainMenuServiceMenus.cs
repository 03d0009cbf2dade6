// The MainMenu scene's ways out to the services: the top slider's Game Center, more-games, invite and
// site buttons, the cross-promotion hand, the donation menu and the Game Center chooser.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	public const string SiteAddress = "http://www.studio.example/";

	/// <summary>The top slider's buttons and their positions (fields of SlidingTopBottomMenuPart).</summary>
	private static object[] ServiceButtons()
	{
		return new object[] { "_buttonsPrefabs", new List<GameObject> { Button<ButtonLeaderBoards>(570), Button<MoreGamesButton>(10001),
				Button<ButtonInviteChinaFriend>(10002), Button<ButtonOpenUrl>("ButtonSite", 10003, "_url", SiteAddress) },
			"_buttonsPositions", new List<Vector3> { new Vector3(-390, 0, 0), new Vector3(-130, 0, 0), new Vector3(130, 0, 0), new Vector3(390, 0, 0) } };
	}

	private static GameObject BunnyHand()
	{
		return RobotHand("BunnyHand", Prefab.Asset("BunnyContent", g => Prefab.Add<BunnyContainerComponent>(g,
			"_bunnyImagePrefab", Image("BunnyImage", 200, 100), "_bunnyMaterial", new Material(Shader.Find("Bunny")),
			"_dummyButtonPrefab", Button<ButtonBunny>(-1))), "_isLeft", false);
	}

	/// <summary>The donation menu; the Game Center chooser is a scene object.</summary>
	private static GameObject[] ServiceMenus()
	{
		var menus = new List<GameObject>();
		Engine.Assets(() =>
		{
			var donations = new[] { StoreProducts.Donate0, StoreProducts.Donate1, StoreProducts.Donate2 };
			var buttons = new List<GameObject>();
			foreach (var product in donations) buttons.Add(Button<ButtonDonate>("Button" + product, -1, "_donateQuality", product));
			buttons.Add(Button<ButtonDonateBack>(7));
			var donate = Content<FadeableContainerComponent>("DonateContent", buttons.ToArray(),
				new[] { new Vector2(0, 90), new Vector2(0, 30), new Vector2(0, -30), new Vector2(0, -110) },
				"_staticContentPrefabs", new List<GameObject> { TextBox("DonateText", 10004) }, "_staticContentPositions", new List<Vector2> { new Vector2(0, 150) });
			var thanks = Content<FadeableContainerComponent>("ThanksContent", new GameObject[0], new Vector2[0],
				"_staticContentPrefabs", new List<GameObject> { TextBox("ThanksText", 3107) }, "_staticContentPositions", new List<Vector2> { Vector2.zero });
			menus.Add(Menu<MenuDonate>("MenuDonate", "_robotHandPrefab", RobotHand("DonateHand", donate), "_thanksHandPrefab", RobotHand("ThanksHand", thanks)));
		});
		new GameObject("InnerGameCenterManager").AddComponent<InnerGameCenterManager>();
		return menus.ToArray();
	}
}
