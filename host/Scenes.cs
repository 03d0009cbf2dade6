// The scenes the player can load, in build order; each builder makes the objects the scene would
// hold and sets the serialized fields the scene would set. Art is a blank placeholder.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	public static void Register()
	{
		Engine.RegisterScene("MainMenu", MainMenu);
		// Every mission scene of every planet uses the same Mission builder, registered under its
		// own scene name.
		foreach (var mission in Const.PlanetMissionDict.Values.SelectMany(m => m)) Engine.RegisterScene(mission.SceneName, Mission);
	}

	// ---------------- objects every scene holds ----------------
	private static void Common(string[] startMenus, string[] pauseMenus, params GameObject[] menus)
	{
		Prefab.Add<Main>(new GameObject("Main"));
		Prefab.Add<ObjectPool>(new GameObject("ObjectPool"), "PoolLimiters", new GameObject[0]);

		var gui = new GameObject("GUI");
		// The GUI lives on layer 8. The GUI camera draws only layers 8 and 9, the game camera
		// draws every layer but those two, and the skybox camera draws none.
		gui.layer = 8;
		Prefab.Add<myGUI>(gui, "MenuPrefabs", menus, "StartMenus", startMenus, "PauseMenus", pauseMenus,
			"BackgroundPrefab", Image("Background", 1024, 768, SpriteMaterials.Menu_Background));
		var guiCamera = new GameObject("CameraGUI");
		guiCamera.transform.position = new Vector3(512, 384, -10);
		// Size 384 is half the 768 height, and the camera centred at (512, 384) frames world
		// 0-1024 by 0-768 when the screen is 4:3.
		Prefab.Add<Camera>(guiCamera, "orthographic", true, "orthographicSize", 384f, "cullingMask", (1 << 8) | (1 << 9));
		guiCamera.AddComponent<CameraGUI>();

		var rig = new GameObject("CameraRig");
		Prefab.Add<Light>(Prefab.Child(Prefab.Child(rig, "Game"), "Light"));
		var holder = Prefab.Child(rig, "CameraHolder");
		Prefab.Add<Camera>(Prefab.Child(holder, "Camera"), "cullingMask", ~((1 << 8) | (1 << 9)));
		Prefab.Child(holder, "Target");
		holder.AddComponent<CameraGame>();
		Prefab.Add<Camera>(new GameObject("CameraSkyBox"), "cullingMask", 0);

		new GameObject("FingerManager").AddComponent<FingerManager>();
		Prefab.Add<Sprites>(new GameObject("Sprites"), "Materials",
			Enumerable.Range(0, (int)SpriteMaterials.MAX).Select(i => new Material(Shader.Find(((SpriteMaterials)i).ToString()))).ToArray());
		Prefab.Add<Strings>(new GameObject("Strings"), "_availableLanguages", new[] { Lang.EN, Lang.RU }
			.Select(l => new LangFonts { Language = l, SmallStringPrefab = Text("SmallText" + l), BigFontPrefab = Text("BigText" + l) }).ToList());
		Prefab.Add<SoundManager>(new GameObject("SoundManager"), "background", Sounds(), "fx", Sounds(), "stackedFx", Sounds(),
			"speech", new LocalizedSoundGroup { soundPrefabs = new GameObject[0] });
		new GameObject("GamePlay").AddComponent<GamePlay>();
	}

	private static SoundGroup Sounds() { return new SoundGroup { soundPrefabs = new GameObject[0] }; }

	// ---------------- prefab factories ----------------
	private static GameObject Image(string name, float width, float height, SpriteMaterials material = SpriteMaterials.GUI_Sprites1)
	{
		return Prefab.Asset(name, g => Prefab.Add<ImageObject>(g, "Material", material, "UvCoordinates", new Rect(0, 0, width, height)));
	}

	private static GameObject Text(string name)
	{
		return Prefab.Asset(name, g => { g.AddComponent<tk2dTextMesh>(); g.AddComponent<ToolkitTextComponent>(); });
	}

	/// <summary>
	/// These are made by the first button built and then shared by every later button, in this
	/// scene and any built after it.
	/// </summary>
	private static readonly GameObject[] buttonImages = new GameObject[2];

	/// <summary>A button prefab named after its class, with its caption and up/down images.</summary>
	private static GameObject Button<T>(int stringId, params object[] fields) where T : ButtonBase
	{
		// The name defaults to the class name. Where a class needs more than one prefab, the
		// string overload gives each its own name.
		return Button<T>(typeof(T).Name, stringId, fields);
	}

	private static GameObject Button<T>(string name, int stringId, params object[] fields) where T : ButtonBase
	{
		return Prefab.Asset(name, g => AddButton<T>(g, stringId, fields));
	}

	/// <summary>Adds a button with its caption and up/down images to the object; the fields follow.</summary>
	private static T AddButton<T>(GameObject g, int stringId, params object[] fields) where T : ButtonBase
	{
		if (buttonImages[0] == null) { buttonImages[0] = Image("ButtonUp", 160, 48); buttonImages[1] = Image("ButtonDown", 160, 48); }
		// These defaults go in first and the caller's fields are set after them, so a "ButtonSize"
		// in fields (the 100x48 clear-slot button) replaces the 160x48.
		T button = Prefab.Add<T>(g, "BackgroundPrefabUp", buttonImages[0], "BackgroundPrefabDown", buttonImages[1], "ButtonSize", new Vector2(160, 48), "StringID", stringId);
		// Only BlinkingButton types get the blink image.
		if (button is BlinkingButton) Prefab.Set(button, "_blinkPrefab", Image("ButtonBlink", 160, 48));
		return Prefab.Set(button, fields);
	}

	/// <summary>A robot hand with its parts, holding the content prefab.</summary>
	private static GameObject RobotHand(string name, GameObject content, params object[] fields)
	{
		// One gear image serves both the base part and the moving part.
		GameObject gear = Image("Gear", 48, 48);
		return Prefab.Asset(name, g => Prefab.Set(Prefab.Add<RobotHand>(g, "_contentPrefab", content,
			"_basePartPrefab", Prefab.Asset("HandBase", b => Prefab.Add<RobotHandBasePart>(b, "_basementImagePrefab", Image("HandBasement", 96, 160), "_gearImagePrefab", gear,
				"_sparksEmitterPrefab", Prefab.Asset("Sparks", e => e.AddComponent<ParticleEmitter>()))),
			"_movingPartPrefab", Prefab.Asset("HandMoving", m => Prefab.Add<RobotHandMovingPart>(m, "_movingPartImagePrefab", Image("HandArm", 160, 48), "_gearImagePrefab", gear)),
			"_contentHolderPrefab", Prefab.Asset("HandHolder", h => Prefab.Add<RobotHandContentHolderPart>(h, "_resizableVerticalImagePrefab", Image("HandBarV", 16, 64),
				"_resizableHorizontalImagePrefab", Image("HandBarH", 64, 16), "_nearImagePrefab", Image("HandNear", 32, 32), "_farImagePrefab", Image("HandFar", 32, 32),
				"_contentBackgroundImagePrefab", Image("HandContentBack", 64, 64))),
			"_contentBackgroundPrefab", Image("HandBack", 64, 64), "_sizes", new RobotHand.SlideSizes { ContentSize = new Vector2(320, 240) }), fields));
	}

	/// <summary>Hand content: buttons at their positions, and static pieces.</summary>
	private static GameObject Content<T>(string name, GameObject[] buttons, Vector2[] positions, params object[] fields) where T : FadeableContainerComponent
	{
		// positions[i] places buttons[i].
		return Prefab.Asset(name, g => Prefab.Set(Prefab.Add<T>(g, "_buttonPrefabs", buttons.ToList(), "_buttonPositions", positions.ToList()), fields));
	}

	private static GameObject Menu<T>(string name, params object[] fields) where T : MenuBase
	{
		// Every menu slides in from 800 below to the origin. The caller's fields come after, so a
		// menu such as MenuSkillsHelp can give its own start and end.
		return Prefab.Asset(name, g => Prefab.Set(Part<T>(g, "animateAppear", true, "InitialPosition", new Vector3(0, -800, 0), "FinalOnscreenPosition", Vector3.zero), fields));
	}

	/// <summary>A piece of a menu that is itself a menu: it does not slide and keeps its place.</summary>
	private static T Part<T>(GameObject g, params object[] fields) where T : MenuBase
	{
		// Every menu starts from these settings: no buttons, bottom-left axis, and it stays open
		// when focus is lost, unless its fields say otherwise.
		return Prefab.Set(Prefab.Add<T>(g, "buttonsPrefabs", new GameObject[0], "hideOnFocusLoss", false, "AxisOrigin", MenuBase.Axis.BottomLeft), fields);
	}

	private static GameObject TextBox(string name, int stringId)
	{
		return Prefab.Asset(name, g => Prefab.Add<TextBox>(g, "StringID", stringId));
	}

	private static GameObject SoundBlock(string name, SoundType type)
	{
		return Prefab.Asset(name, g => Prefab.Add<SoundBlock>(g, "BlockType", type, "ButtonMute", Button<DummyButton>("ButtonMute", -1),
			"ButtonReduce", Button<DummyButton>("ButtonReduce", -1), "ButtonIncrese", Button<DummyButton>("ButtonIncrese", -1),
			"ButtonLampMute", Button<ButtonLampSound>("ButtonLampMute" + type, -1, "Index", 0, "ButtonSize", new Vector2(24, 24)),
			"ButtonLampSound", Button<ButtonLampSound>("ButtonLamp" + type, -1, "ButtonSize", new Vector2(24, 24)),
			"TextBoxSoundBlockName", TextBox("SoundBlockName", -1), "BackgroundSoundWindow", Prefab.Asset("SoundWindow", w => w.AddComponent<ImageBlock>())));
	}
}
