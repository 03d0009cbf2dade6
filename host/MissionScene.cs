// The mission scenes (one builder for all of Const.PlanetMissionDict): the Map with its children and
// prefabs, the HUD, next-wave, level-info, end, pause and tower menus, as a mission scene would hold them. The map
// itself is src/Resources/<scene name>.xml, which Map.LoadMap reads.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>Slots of Map.objectAndDoodadPrefabs; a map's object gid is slot + 505.</summary>
	public const int RallySlot = 51, SpawnerSlot = 193, UnitSlot = 300;

	/// <summary>The unit prefabs from slot UnitSlot on, in UnitType order, with their settings type.</summary>
	private static readonly string[] unitNames = { "Trike", "Buggy", "Ifv", "Transporter", "Tank", "RocketLauncher", "Amphibian", "Digger" };
	/// <summary>
	/// Parallel to unitNames: index k picks both the prefab name and the gun's settings type, so
	/// the two arrays must keep the same length and order; index 3 (Transporter) and index 5
	/// (RocketLauncher, kate) choose the special guns below.
	/// </summary>
	private static readonly XmlTagsUnitType[] unitKinds = { XmlTagsUnitType.trike, XmlTagsUnitType.buggy, XmlTagsUnitType.BMP, XmlTagsUnitType.transport,
		XmlTagsUnitType.tank, XmlTagsUnitType.kate, XmlTagsUnitType.hover, XmlTagsUnitType.digger };

	// ---------------- a mission ----------------
	private static void Mission()
	{
		// Filled inside the Engine.Assets callback and read after it by Common.
		GameObject[] menus = null;
		// Pre-filled with UnitSlot + 8 = 308 nulls so the rally, spawner and unit prefabs can be
		// stored by index; TowerMenus later appends its twelve tower prefabs (four towers, three
		// tiers each) at indices 308 to 319.
		var slots = new List<GameObject>(new GameObject[UnitSlot + unitNames.Length]);
		// Only tile ids 5 and 80 get the Ground prefab; every other entry stays null.
		GameObject[] tiles = new GameObject[81];
		Engine.Assets(() =>
		{
			// Every landscape cell takes touches on the game camera's layer.
			tiles[5] = tiles[80] = Prefab.Asset("Ground", g =>
			{
				g.layer = 11;
				g.AddComponent<MeshRenderer>();
				// A flat 1 by 1 box, 0.1 high, so a tap on the cell hits its collider.
				Prefab.Add<BoxCollider>(g, "size", new Vector3(1, 0.1f, 1));
				g.AddComponent<BuildCellCollider>();
			});
			slots[SpawnerSlot] = Prefab.Asset("UnitSpawner", g =>
			{
				g.AddComponent<UnitSpawner>();
				Prefab.Child(g, "horizontal_mesh").AddComponent<MeshRenderer>();
				Prefab.Child(g, "vertical_mesh").AddComponent<MeshRenderer>();
			});
			// Not put in slots: the gate is reached only through the rally point's gatePrefab
			// field.
			var gate = Prefab.Asset("Gate", g =>
			{
				Prefab.Add<Container>(g, "FriendlyStatus", FriendlyStatuses.Player);
				g.AddComponent<Gate>();
				g.AddComponent<MapGridConnector>();
			});
			slots[RallySlot] = Prefab.Asset("RallyPoint", g =>
			{
				Prefab.Add<RallyPoint>(g, "gatePrefab", gate);
				Prefab.Child(g, "Healthy").AddComponent<MeshRenderer>();
				Prefab.Child(g, "Broken").AddComponent<MeshRenderer>();
				Prefab.Child(g, "mine_shadow_h");
				Prefab.Child(g, "mine_shadow_v");
				// The base faces -x on a horizontal road; the gate stands beside the road three cells before it.
				Prefab.Child(g, "GatePosition").transform.localPosition = new Vector3(-3, 0, -1);
			});
			// One shot prefab serves every unit gun except the rocket launcher's.
			var shot = Prefab.Asset("UnitShot", g => g.AddComponent<DiggerAmmo>());
			var rocket = Ammo<RocketKateAmmo>("RocketKate", "explosionPrefab", Fx("RocketKateExplosion"), "jetFirePrefab", Fx("RocketKateJetFire"), "smokePrefab", Fx("RocketKateSmoke"));
			var techBox = Prefab.Asset("TechBox", g => { g.AddComponent<TechBox>(); Prefab.Add<BoxCollider>(g, "size", new Vector3(0.5f, 0.5f, 0.5f)); });
			for (int i = 0; i < unitNames.Length; i++)
			{
				// The lambda captures k rather than i, because a for loop shares a single i across
				// iterations; if Prefab.Asset ran the builder after the loop, i would read 8 for
				// every unit.
				int k = i;
				slots[UnitSlot + i] = Prefab.Asset(unitNames[i], g =>
				{
					Prefab.Add<Container>(g, "Flags", ContainerFlags.OBJECT_UNIT, "FriendlyStatus", FriendlyStatuses.CPU1);
					Prefab.Add<UnitController>(g, "techBoxPrefab", techBox, "techBoxIPhonePrefab", techBox);
					// The cast relies on unitNames being in UnitType order, as the field's summary
					// states.
					Prefab.Add<UnitMover>(g, "UnitType", (UnitType)k);
					g.AddComponent<HP>();
					g.AddComponent<MapGridConnector>();
					Prefab.Child(g, "Head");
					var gun = Prefab.Child(g, "Gun");
					// Transport gets TransporterGunController, kate gets the clip-driven
					// RocketLauncherGunController, and every other kind gets the plain
					// UnitGunController.
					if (unitKinds[k] == XmlTagsUnitType.transport) Prefab.Add<TransporterGunController>(gun, "UnitType", unitKinds[k], "ammoPrefab", shot);
					else if (unitKinds[k] != XmlTagsUnitType.kate) Prefab.Add<UnitGunController>(gun, "UnitType", unitKinds[k], "ammoPrefab", shot);
					else
					{
						// The rocket leaves at the end of the launch clip. The clip's end event comes before the gun,
						// as in Unity it fires before the gun's next Update could play the clip again.
						gun.AddComponent<Animation>().AddClip(new AnimationClip { name = "RocketLaunch", length = 0.5f }, "RocketLaunch");
						Prefab.Add<ClipEndEvent>(gun, "Clip", "RocketLaunch", "Message", "attackAnimationFinished");
						Prefab.Add<RocketLauncherGunController>(gun, "UnitType", unitKinds[k], "ammoPrefab", rocket);
					}
					// A single barrel: unit guns fire from BulletSpawn0 only.
					Prefab.Child(gun, "BulletSpawn0");
					// Add returns the BoxCollider, so gameObject here is the HitBox child, and the
					// HPColliderHolder goes on that child, not on the unit root.
					Prefab.Add<BoxCollider>(Prefab.Child(g, "HitBox"), "size", new Vector3(0.8f, 0.8f, 0.8f)).gameObject.AddComponent<HPColliderHolder>();
				});
			}

			// One 48 by 48 icon per unit, in unitNames order.
			var icons = unitNames.Select(n => Image("Icon" + n, 48, 48)).ToArray();
			// With animateAppear false and equal initial and final positions, the next-wave menu
			// stays at 730, 40; its seven hint slots are left empty.
			var nextWave = Menu<MenuNextWave>("MenuNextWave", "animateAppear", false, "InitialPosition", new Vector3(730, 40, 0), "FinalOnscreenPosition", new Vector3(730, 40, 0),
				"IconsPrefabs", icons, "HintPrefabs", new GameObject[7], "ButtonPrefab", Button<ButtonNextWave>(-1, "ButtonSize", new Vector2(80, 48)));
			var hudButtons = new[] { Button<DummyButton>("ButtonPause", -1), Button<DummyButton>("ButtonTime", -1),
				Button<ButtonRestoreGate>(-1, "_counterPrefab", TextBox("RestoreCounter", -1), "IconImageObject", Image("IconRestoreGate", 48, 48)), Button<ButtonFrenzy>(-1, "Duration", 10f),
				Button<ButtonMenuEndMissionRetry>("ButtonPauseRetry", -1), Button<DummyButton>("ButtonSkillsHud", -1), Button<ButtonCrosshair>("ButtonCrosshairHud", -1),
				Button<DummyButton>("ButtonSpeed", -1), Button<DummyButton>("ButtonHidden", -1) };
			var restoreText = Prefab.Asset("RestoreGateText", g => Prefab.Add<RestoreGateTextBox>(g, "_staticContentPrefabs", new List<GameObject> { TextBox("RestoreGateInfo", 1703) },
				"_staticContentPositions", new List<Vector2> { Vector2.zero }));
			// The pause's level info carries an invisible button over it that resumes the game; the opening one closes on any tap.
			var levelInfoFields = new object[] { "Size", new Vector2(600, 300),
				"Headers", new[] { null, TextBox("LevelTitle", 1701), TextBox("LevelHintHeader", -1), null, TextBox("LevelTask", -1) },
				"HeadersPos", new[] { Vector2.zero, new Vector2(0, 120), new Vector2(0, 60), Vector2.zero, new Vector2(0, 90) },
				"Values", new[] { TextBox("LevelWaves", 1702), TextBox("LevelTip", -1), TextBox("LevelHint", -1) },
				"ValPos", new[] { new Vector2(0, 30), new Vector2(0, 0), new Vector2(0, -30) } };
			// levelInfoFields is shared: this block serves the opening LevelInfoMenu, and
			// PauseLevelBlock below reuses the same fields and adds the UnpauseButton; Headers and
			// HeadersPos pair by index, with null headers at 0 and 3.
			var block = Prefab.Asset("LoadedLevelBlock", g => Prefab.Add<LoadedLevelTextBox>(g, levelInfoFields));
			// Also drawn in place at screen centre 512, 384, without a slide-in.
			var hud = Menu<Hud>("HUD", "animateAppear", false, "InitialPosition", new Vector3(512, 384, 0), "FinalOnscreenPosition", new Vector3(512, 384, 0),
				"buttonsPrefabs", hudButtons, "Icons", new[] { Image("IconMoney", 32, 32), Image("IconTech", 32, 32), Image("IconLives", 32, 32) },
				"ButtonPositions", new[] { new Vector2(460, 340), new Vector2(400, 340), new Vector2(460, 270), new Vector2(460, 200), new Vector2(512, 84),
					new Vector2(-460, 340), new Vector2(-400, 340), new Vector2(340, 340) }.ToList(),
				"WaveInfoTextBox", TextBox("WaveInfo", -1), "RestorationInfoPrefab", restoreText, "LoadedLevelInfoPrefab", Prefab.Asset("PauseLevelBlock", g => Prefab.Set(Prefab.Add<LoadedLevelTextBox>(g, levelInfoFields),
					"UnpauseButton", Prefab.Asset("ButtonUnpause", u => u.AddComponent<ButtonUnpause>()))),
				"BottomLinePixelImage", Prefab.Asset("WaveBackground", g => Prefab.Add<HudMenuMextWaveBackground>(g, "LeftPartPrefab", Image("WaveBackLeft", 20, 48),
					"RightPartPrefab", Image("WaveBackRight", 20, 48), "AdditionalPartPrefab", Image("WaveBackMiddle", 20, 48))),
				"PopupStringPrefab", Prefab.Asset("PopupString", g => g.AddComponent<PopupString>()), "CrosshairPrefab", Prefab.Asset("Crosshair", g =>
				{
					// Children are created in this order, so parts[0] to parts[3] are the four
					// corners named in the Crosshair fields.
					var parts = new[] { "TopLeft", "TopRight", "BottomLeft", "BottomRight" }.Select(n => Prefab.Child(g, n)).ToArray();
					Prefab.Add<Crosshair>(g, "_topLeft", parts[0], "_topRight", parts[1], "_bottomLeft", parts[2], "_bottomRight", parts[3]);
				}));
			var levelInfo = Menu<LevelInfoMenu>("LevelInfoMenu", "LoadedLevelBlock", block, "buttonsPrefabs", new[] { Button<DummyButton>("ButtonLevelInfo", -1) });
			// Menu order: next wave, HUD, level info, then end, quit, restart and screenshot, then
			// build and tower; TowerMenus also appends the tower prefabs to slots.
			menus = new[] { nextWave, hud, levelInfo }.Concat(EndMenus()).Concat(TowerMenus(slots)).ToArray();
		});

		// Made before the common objects: its Start loads the map before myGUI's Start shows the menus.
		var map = new GameObject("Map");
		// Empty container children under Map, created by name.
		foreach (string child in new[] { "Ammo", "Doodads", "Landscape", "FX", "Objects", "Units", "Turrets", "Water", "PathNodes" })
			Prefab.Child(map, child);
		// Water is looked up by the name just created, so the name must match the list above.
		map.transform.Find("Water").gameObject.AddComponent<Animation>();
		// Receives the same slots list that TowerMenus extended, so the tower prefabs are already
		// in objectAndDoodadPrefabs; the four terrain textures stay null and the preload arrays
		// are empty.
		Prefab.Add<Map>(map, "tilePrefabs", tiles, "objectAndDoodadPrefabs", slots, "TerrainTextures", new Texture[4],
			"FilledGridCellPrefab", Prefab.Asset("FilledGridCell", g => g.AddComponent<MeshRenderer>()), "DestructableParts", new GameObject[0],
			"DefaultMaterial", new Material(Shader.Find("Terrain")), "MaterialTileAvailable", new Material(Shader.Find("Terrain")),
			"MaterialTileUnavailable", new Material(Shader.Find("Terrain")), "PreloadedObjects", new GameObject[0], "PreloadedObjectsQuantity", new int[0]);

		// These names must match the names given to Menu above ("MenuBuildTurret" comes from
		// TowerMenus); pauseMenus supplies "MenuQuit" and "MenuRestart".
		Common(new[] { "MenuNextWave", "HUD", "MenuBuildTurret" }, pauseMenus, menus);
		// Returns at once unless the loaded scene is Map02Green.
		Tutorial();
		var frame = new GameObject("MapFrame");
		Prefab.Child(frame, "Frame").AddComponent<MeshRenderer>();
		// Main is found by name in the scene and is handed the frame through its _mapFrame field.
		Prefab.Set(GameObject.Find("Main").GetComponent<Main>(), "_mapFrame", frame);
	}
}
