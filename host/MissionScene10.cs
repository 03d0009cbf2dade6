// The mission scene's sharing (issue 10): the end menu's screenshot button and the screenshot menu
// with its Facebook, Twitter and back buttons.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The scene's menus with the screenshot menu added, and the screenshot button in the end menu's free win slot (4).</summary>
	private static GameObject[] Issue10MissionMenus(GameObject[] menus)
	{
		GameObject screen = null;
		Engine.Assets(() =>
		{
			var end = menus.Select(m => m.GetComponent<MenuEndMission>()).First(m => m != null);
			end.winPrefabs[4] = Button<ButtonMenuEndMissionScreenshot>(10006);
			screen = Menu<MenuScreenshot>("ScreenMenu", "PostedTextStringId", 540, "inputTextboxPosition", new Rect(262, 200, 500, 120),
				"commonPrefabs", new[] { Button<ScreenshotMenuFacebookButton>(10007), Button<ScreenshotMenuTwitterButton>(10008), Button<ScreenMenuButtonBack>(7) },
				"commonPositions", new[] { new Vector2(-200, -200), new Vector2(0, -200), new Vector2(200, -200) });
		});
		return menus.Concat(new[] { screen }).ToArray();
	}
}
