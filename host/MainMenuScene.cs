// Scene 0, the main menu: its menus and their buttons, as the scene would hold them.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	// ---------------- MainMenu ----------------
	private static void MainMenu()
	{
		// These locals are assigned inside the Engine.Assets callback and read when the menus are
		// handed to Common at the end.
		GameObject menuMain = null, options = null, sound = null, language = null, credits = null;
		Engine.Assets(() =>
		{
			// Prefab.Set applies the name and value pairs from ServiceButtons to the top slider's
			// component, giving it the four service buttons.
			var top = Prefab.Asset("MenuMainTop", g => Prefab.Set(Prefab.Add<SlidingTopBottomMenuPart>(g, "_isTop", true, "_showLamps", false,
				"_topImagePrefab", Image("SliderTop", 1024, 96), "_bottomImagePrefab", Image("SliderTopEdge", 1024, 16)), ServiceButtons()));
			var bottom = Prefab.Asset("MenuMainBottom", g => Prefab.Add<SlidingTopBottomMenuPart>(g, "_isTop", false, "_showLamps", false,
				"_topImagePrefab", Image("SliderBottomEdge", 1024, 16), "_bottomImagePrefab", Image("SliderBottom", 1024, 96),
				"_buttonsPrefabs", new[] { Button<ButtonPlay>(19), Button<ButtonOptions>(1), Button<ButtonShowMenu>("ButtonCredits", 2, "menu", "MenuCredits") }.ToList(),
				"_buttonsPositions", new[] { new Vector3(-300, 48, 0), new Vector3(0, 48, 0), new Vector3(300, 48, 0) }.ToList()));
			var logo = Prefab.Asset("GameLogo", g =>
			{
				g.AddComponent<ImageObject>();
				var animation = Prefab.Child(g, "Animation").AddComponent<Animation>();
				// Each logo clip is a bare one-second clip with no curves, added under its own
				// name.
				animation.AddClip(new AnimationClip { name = "GameLogoMoveIn", length = 1f }, "GameLogoMoveIn");
				animation.AddClip(new AnimationClip { name = "GameLogoMoveOut", length = 1f }, "GameLogoMoveOut");
			});
			menuMain = Menu<MenuMain>("MenuMain", "_topSliderPrefab", top, "_bottomSliderPrefab", bottom, "_gameLogoPrefab", logo,
				"_bunnyHandPrefab", BunnyHand(), "_purchaseRobotHandPrefab", RobotHand("PurchaseHand", Content<FadeableContainerComponent>("PurchaseContent", new[] { Button<ButtonPurchase>(3) }, new[] { Vector2.zero })));
			// The options and language menus share this three-row column, and options adds a
			// fourth row at y -120 for its fourth button.
			var column = new[] { new Vector2(0, 60), new Vector2(0, 0), new Vector2(0, -60) };
			options = Menu<MainMenuOptions>("OptionsMain", "_robotHandPrefab", RobotHand("OptionsHand", Content<FadeableContainerComponent>("OptionsContent",
				new[] { Button<ButtonSounds>(28), Button<ButtonLanguage>(4), Button<OptionsMainButtonOk>(27), Button<ButtonProfiles>(11) }, column.Concat(new[] { new Vector2(0, -120) }).ToArray())));
			// The FX sound block comes from the content's own prefab field with an 80 offset, the
			// music block is static content at y -40, and the back button sits at y -160.
			sound = Menu<MenuCleanRobotHand>("OptionsSound", "_robotHandPrefab", RobotHand("SoundHand", Content<SoundHandContent>("SoundContent",
				new[] { Button<ButtonBackToMainMenu>(27) }, new[] { new Vector2(0, -160) }, "_soundBlockPrefab", SoundBlock("SoundBlockFx", SoundType.FX),
				"_soundOffset", new Vector2(0, 80), "_staticContentPrefabs", new[] { SoundBlock("SoundBlockMusic", SoundType.Music) }.ToList(),
				"_staticContentPositions", new[] { new Vector2(0, -40) }.ToList())));
			language = Menu<OptionsLanguage>("OptionsLanguage", "_robotHandPrefab", RobotHand("LanguageHand", Content<FadeableContainerComponent>("LanguageContent",
				new[] { Button<ButtonLang>("ButtonEnglish", 5, "_language", Lang.EN), Button<ButtonLang>("ButtonRussian", 6, "_language", Lang.RU), Button<ButtonLanguageOk>(27) }, column)));
			credits = Menu<MenuCredits>("MenuCredits", "buttonsPrefabs", new[] { Button<ButtonBackToMainMenu>("ButtonCreditsBack", 7) },
				"screenNoisePrefab", Image("ScreenNoise", 1024, 768), "screenFramePrefab", Image("ScreenFrame", 1024, 768),
				"creditsPrefab", TextBox("CreditsText", 8), "creditsTitlePrefab", TextBox("CreditsTitle", 2),
				"totalDefenceImagePrefab", Image("GameImage", 256, 128), "lansaRixImagePrefab", Image("StudioImage", 256, 128));
			// The credits menu gets a Line child with a MeshRenderer.
			Prefab.Add<MeshRenderer>(Prefab.Child(credits, "Line"));
		});
		// The menu list puts this scene's five menus first, followed by the play, service and
		// announcement menus; those three builders run only as this line evaluates, after the
		// Engine.Assets call above.
		Common(new[] { "MenuMain" }, new string[0], new[] { menuMain, options, sound, language, credits }.Concat(PlayMenus()).Concat(ServiceMenus()).Concat(AnnouncementMenus()).ToArray());
	}
}
