// How a mission ends and is kept: the end-mission menu with its statistics, scores and buttons, the
// screenshot menu it shares to, the pause's quit and retry prompts and the tutorial's prefabs; in the
// main menu, the unlocked-content and congratulations menus.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The mission scene's pause menus, for myGUI.PauseMenus.</summary>
	private static readonly string[] pauseMenus = { "MenuQuit", "MenuRestart" };

	/// <summary>The mission scene's menus of its end and its pause, and the screenshot menu.</summary>
	private static GameObject[] EndMenus()
	{
		GameObject[] menus = null;
		Engine.Assets(() =>
		{
			var star = Image("EndStar", 48, 48);
			var starFaded = Image("EndStarFaded", 48, 48);
			var key = TextBox("EndKey", -1);
			var value = TextBox("EndValue", -1);
			System.Func<string, int, GameObject> statistics = (name, caption) => Prefab.Asset(name, g => Prefab.Add<StatisticsBlock>(g,
				"captionPrefab", TextBox(name + "Caption", caption), "keyPrefab", key, "valuePrefab", value,
				"starsIconPrefab", star, "starsFadedIconPrefab", starFaded, "captionPosition", new Vector2(0, 120), "keyPosition", new Vector2(-100, 80),
				"valuePosition", new Vector2(100, 80), "rowOffset", new Vector2(0, -30), "StarsInitialPosition", new Vector2(0, -60)));
			var scores = Prefab.Asset("ScoresBlock", g => Prefab.Add<ScoresBlock>(g, "captionPrefab", TextBox("ScoresCaption", 930),
				"keyPrefab", TextBox("ScoresKeys", 931), "valuePrefab", TextBox("ScoresValues", -1),
				"captionPosition", new Vector2(0, 120), "keyPosition", new Vector2(-100, 0), "valuePosition", new Vector2(100, 0)));
			var retry = Button<ButtonMenuEndMissionRetry>(932);
			var escape = Button<ButtonMenuEndMissionEscape>(933);
			var end = Menu<MenuEndMission>("MenuEndMission",
				"winPrefabs", new[] { statistics("StatisticsWin", 934), scores, Button<ButtonMenuEndMissionContinue>(935), retry, Button<ButtonMenuEndMissionScreenshot>(10006), escape },
				"winPositions", new[] { new Vector2(312, 450), new Vector2(712, 450), new Vector2(712, 150), new Vector2(512, 150), new Vector2(512, 80), new Vector2(312, 150) },
				"loosePrefabs", new[] { statistics("StatisticsLoss", 936), retry, escape },
				"loosePositions", new[] { new Vector2(512, 450), new Vector2(612, 150), new Vector2(412, 150) });
			var quit = Menu<LevelInfoPauseMenu>("MenuQuit", "_loadedLevelTextBoxPrefab", TextBox("QuitText", 937), "_textBoxPosition", new Vector3(512, 150, 0));
			// The pause's Retry asks first: Retry reloads the mission, Cancel hides the question.
			var restart = Menu<FadeableMenu>("MenuRestart", "_contentOffset", new Vector3(512, 384, 0), "_fadeableContentPrefab", Content<FadeableContainerComponent>("RestartContent",
				new[] { Button<RestartMenuButtonOk>(932), Button<RestartMenuButtonNo>(58) }, new[] { new Vector2(-100, -100), new Vector2(100, -100) },
				"_staticContentPrefabs", new List<GameObject> { Prefab.Asset("RestartBlock", g => Prefab.Add<RestartBlock>(g, "Background", Image("RestartBack", 681, 382))) },
				"_staticContentPositions", new List<Vector2> { Vector2.zero }));
			var screen = Menu<MenuScreenshot>("ScreenMenu", "PostedTextStringId", 540, "inputTextboxPosition", new Rect(262, 200, 500, 120),
				"commonPrefabs", new[] { Button<ScreenshotMenuFacebookButton>(10007), Button<ScreenshotMenuTwitterButton>(10008), Button<ScreenMenuButtonBack>(7) },
				"commonPositions", new[] { new Vector2(-200, -200), new Vector2(0, -200), new Vector2(200, -200) });
			menus = new[] { end, quit, restart, screen };
		});
		return menus;
	}

	/// <summary>The main menu's announcements after a won mission.</summary>
	private static GameObject[] AnnouncementMenus()
	{
		GameObject[] menus = null;
		Engine.Assets(() => menus = new[]
		{
			Menu<MenuContentUnlocked>("MenuContentUnlocked", "buttonsPrefabs", new[] { Button<ButtonContentOk>(27) }, "TitlePrefab", TextBox("UnlockedTitle", 939),
				"DescriptionPrefab", TextBox("UnlockedText", -1), "TitlePosition", new Vector2(512, 500), "DescriptionPosition", new Vector2(512, 400), "OkButtonPosition", new Vector2(512, 250)),
			Menu<MenuCongratulations>("MenuCongratulations", "buttonsPrefabs", new[] { Button<ButtonCongratulationsOk>(27) },
				"TitleBoxPrefab", TextBox("CongratulationsTitle", 940), "TextBoxPrefab", TextBox("CongratulationsText", 941),
				"InitialPosition", new Vector3(512, -416, 0), "FinalOnscreenPosition", new Vector3(512, 384, 0)),
		});
		return menus;
	}

	/// <summary>The mission that teaches wakes the tutorial (the second, so that the first plays without stops): its hints and help screen.</summary>
	private static void Tutorial()
	{
		if (Application.loadedLevelName != "Map02Green") return;
		GameObject tutorial = null;
		Engine.Assets(() =>
		{
			var help = TextBox("HelpScreen", 942);
			var focus = Image("TutorialFocus", 128, 128);
			Prefab.Add<TutorialDummyButton>(focus, "ButtonSize", new Vector2(128, 128));
			tutorial = Prefab.Asset("Tutorial", g => Prefab.Add<TutorialController>(g, "FocusPrefab", focus,
				"MessagePrefab", TextBox("TutorialMessage", -1), "HelpScreenPrefabEn", help, "HelpScreenPrefabRu", help, "MessagePosition", new Vector2(0, -100)));
		});
		Prefab.Set(GameObject.Find("GamePlay").GetComponent<GamePlay>(), "TutorialPrefab", tutorial);
	}
}
