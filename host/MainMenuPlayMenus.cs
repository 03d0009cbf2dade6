// The MainMenu scene's way into a mission: save slots, the continue dialog, the planets on
// their orbit, the missions of a planet, the skill tree and the planet purchase offer.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	private static GameObject[] PlayMenus()
	{
		var menus = new List<GameObject>();
		Engine.Assets(() =>
		{
			var slots = new List<GameObject>();
			var slotPositions = new List<Vector2>();
			foreach (PersistSlot slot in new[] { PersistSlot.Slot1, PersistSlot.Slot2, PersistSlot.Slot3 })
			{
				// Rows are 80 apart, one per slot, with a higher slot value placing its row lower.
				float y = 180 - 80 * (int)slot;
				// Each slot adds two buttons and two positions in the same order, so slots and
				// slotPositions stay parallel: the game slot button sits at x -60 and its 100 by
				// 48 clear button at x 120 on the same row.
				slots.Add(Button<ButtonGameSlot>("Button" + slot, 9, "SlotType", slot));
				slots.Add(Button<ButtonClearSlot>("ButtonClear" + slot, 10, "_slot", slot, "ButtonSize", new Vector2(100, 48)));
				slotPositions.Add(new Vector2(-60, y));
				slotPositions.Add(new Vector2(120, y));
			}
			// The back button is added last, after every slot pair, and gets its position on the
			// next line so the two lists still match index for index.
			slots.Add(Button<ButtonBackToMainMenu>("ButtonSlotsBack", 7));
			slotPositions.Add(new Vector2(0, -180));
			menus.Add(Menu<MenuGameSlots>("MenuGameSlots", "_robotHandPrefab", RobotHand("SlotsHand",
				Content<FadeableContainerComponent>("SlotsContent", slots.ToArray(), slotPositions.ToArray()))));

			// The three load-game buttons are stacked 60 apart, from y -20 down to -140, with the
			// title at y 100 and the description at y 50 above them.
			menus.Add(Menu<MenuCleanRobotHand>("MenuLoadGame", "_robotHandPrefab", RobotHand("LoadGameHand", Content<MenuLoadGame>("LoadGameContent",
				new[] { Button<ButtonLoadGameOk>(27), Button<ButtonNewGame>(12), Button<ButtonLoadGameCancel>(58) },
				new[] { new Vector2(0, -20), new Vector2(0, -80), new Vector2(0, -140) },
				"TitlePrefab", TextBox("LoadGameTitle", 13), "DescriptionPrefab", TextBox("LoadGameText", 14),
				"TitlePosition", new Vector2(0, 100), "DescriptionPosition", new Vector2(0, 50)))));

			// The top slider has no lamps: its 96-high bar sits over a 16-high edge, and the
			// bottom slider mirrors this with the edge above the bar.
			var top = Prefab.Asset("PlanetsTop", g => Prefab.Add<SlidingTopBottomMenuPart>(g, "_isTop", true, "_showLamps", false,
				"_topImagePrefab", Image("PlanetsSliderTop", 1024, 96), "_bottomImagePrefab", Image("PlanetsSliderTopEdge", 1024, 16)));
			// The bottom slider's three buttons (back, skills, select) share y 48 and sit at x
			// -300, 0 and 300, in the same order as their positions.
			var bottom = Prefab.Asset("PlanetsBottom", g => Prefab.Add<SlidingTopBottomMenuPart>(g, "_isTop", false, "_showLamps", false,
				"_topImagePrefab", Image("PlanetsSliderBottomEdge", 1024, 16), "_bottomImagePrefab", Image("PlanetsSliderBottom", 1024, 96),
				"_buttonsPrefabs", new[] { Button<ButtonBackToMainMenu>("ButtonPlanetsBack", 7), Button<ButtonSkill>(18), Button<ButtonSelect>(359) }.ToList(),
				"_buttonsPositions", new[] { new Vector3(-300, 48, 0), new Vector3(0, 48, 0), new Vector3(300, 48, 0) }.ToList()));
			// Besides the two sliders, the planet menu holds a hand that shows the star count with
			// its icon 40 to the left and a buy-stars button 50 below.
			menus.Add(Menu<MenuPlanetSelection>("MenuPlanets", "_topSliderPrefab", top, "_bottomSliderPrefab", bottom,
				"_starsHandPrefab", RobotHand("StarsHand", Content<StarsLabelContent>("StarsContent", new[] { Button<ButtonByuStars>(10005) }, new[] { new Vector2(0, -50) },
					"_textBoxPrefab", TextBox("StarsCount", -1), "_iconStarsPrefab", Image("StarsIcon", 32, 32), "_iconOffset", new Vector2(-40, 0)))));

			// MissionPreview builds the unlocked and the locked preview from one recipe, differing
			// only in the locked flag; the five buttons and five positions pair up by index:
			// previous, next, start, skills, back.
			menus.Add(Menu<MenuMissionSelection>("MenuMissions", "MissionPreviewPrefab", MissionPreview("MissionPreview", false),
				"LockedMissionPreviewPrefab", MissionPreview("LockedMissionPreview", true),
				"buttonsPrefabs", new[] { Button<ButtonPrevNextMission>("ButtonPrevMission", 16, "ButtonSize", new Vector2(64, 64)),
					Button<ButtonPrevNextMission>("ButtonNextMission", 17, "IsNextMode", true, "ButtonSize", new Vector2(64, 64)),
					Button<ButtonStartMission>(15), Button<ButtonSkill>("ButtonMissionSkills", 18), Button<ButtonBackToMainMenu>("ButtonMissionsBack", 7) },
				"ButtonPositions", new[] { new Vector2(60, 384), new Vector2(964, 384), new Vector2(812, 48), new Vector2(512, 48), new Vector2(212, 48) }));

			var skills = new List<GameObject>();
			var skillPositions = new List<Vector2>();
			// One counter per row, indexed by the row number itself; rows run from 1 to 4, so
			// index 0 stays unused.
			int[] column = new int[5];
			foreach (var skill in skillTree)
			{
				int row = skill.Item2;
				skills.Add(SkillBlock(skill.Item1, row, skill.Item3));
				// The post-increment gives each skill the row's current count and then advances
				// it: row 1's five skills land at x -240, -120, 0, 120, 240 with y 190, row 2's
				// three at -240, -120, 0 with y 80, and row 4 at y -140.
				skillPositions.Add(new Vector2(-240 + 120 * column[row]++, 300 - 110 * row));
			}
			// The skill points counter is appended after all the skills, at (0, -300), keeping the
			// static prefab and position lists parallel.
			skills.Add(Prefab.Asset("SkillPoints", g => g.AddComponent<MenuSkillsCounter>()));
			skillPositions.Add(new Vector2(0, -300));
			// Done sits at the bottom right and cancel at the bottom left, both at y -300, with
			// the Ok button at the top; the hand's content area is 640 by 640.
			menus.Add(Menu<MenuSkills>("MenuSkills", "_robotHandPrefab", RobotHand("SkillsHand", Content<FadeableContainerComponent>("SkillsContent",
				new[] { Button<ButtonSkillsDone>(20), Button<ButtonSkillsCancel>(58), Button<ButtonOk>(-1) }, new[] { new Vector2(300, -300), new Vector2(-300, -300), new Vector2(0, 280) },
				"_staticContentPrefabs", skills, "_staticContentPositions", skillPositions), "_sizes", new RobotHand.SlideSizes { ContentSize = new Vector2(640, 640) })));

			// The skills help (its picture was art) hides on a tap outside it.
			menus.Add(Menu<MenuSkillsHelp>("MenuSkillsHelp", "hideOnFocusLoss", true, "activeZoneSize", new Vector2(512, 384), "InitialPosition", new Vector3(512, -416, 0),
				"FinalOnscreenPosition", new Vector3(512, 384, 0), "commonPrefabs", new[] { Image("SkillsHelp", 512, 384) }, "commonPositions", new[] { Vector2.zero }));
			menus.Add(Menu<MenuPurchase>("MenuPurchase", "buttonsPrefabs", new[] { Button<ButtonPurchaseYes>(3115), Button<ButtonPurchaseNo>(58) }));
		});

		// The planets on their orbit, in front of the game camera; each carries its lock.
		var orbit = new GameObject("Orbit");
		orbit.transform.position = Vector3.zero;
		// The planets are created as children of this object, so OrbitRotator's object carries all
		// four of them.
		orbit.AddComponent<OrbitRotator>();
		var planets = new[] { PlanetType.Planet1Green, PlanetType.Planet2Red, PlanetType.Planet3Brown, PlanetType.Planet4Black };
		for (int i = 0; i < planets.Length; i++)
		{
			var planet = Prefab.Child(orbit, "Planet" + planets[i]);
			// Player.Click taps through the first enabled camera whose culling mask includes an
			// object's layer, so this layer decides which camera a tap on a planet goes through.
			planet.layer = 11;
			// Planets are spaced 8 apart along x around the orbit's origin: i from 0 to 3 gives
			// -12, -4, 4 and 12.
			planet.transform.localPosition = new Vector3(-12 + 8 * i, 0, 0);
			Prefab.Add<ButtonSelectPlanet>(planet, "PlanetType", planets[i]);
			// Player.Click needs an enabled collider and taps its bounds centre, so this 4 by 4 by
			// 4 box is what makes a planet clickable.
			Prefab.Add<BoxCollider>(planet, "size", new Vector3(4, 4, 4));
			// Each planet gets its own Lock child holding a PlanetLocker.
			Prefab.Child(planet, "Lock").AddComponent<PlanetLocker>();
		}

		return menus.ToArray();
	}

	/// <summary>The 18 skills of the settings file: title, row (1-4) and targets.</summary>
	private static readonly System.Tuple<string, int, SkillTarget[]>[] skillTree = new[]
	{
		Skill("DamageKinetic", 1, SkillTarget.Kinetic), Skill("DamageExplosive", 1, SkillTarget.Explosive), Skill("DamageEnergy", 1, SkillTarget.Energy),
		Skill("BonusMoneyRadar", 1, SkillTarget.Radar), Skill("RadiusBase", 1, SkillTarget.Base),
		Skill("Combothree", 2, SkillTarget.Kinetic, SkillTarget.Explosive, SkillTarget.Energy), Skill("BonusTechRadar", 2, SkillTarget.Radar), Skill("HealBaseBase", 2, SkillTarget.Base),
		Skill("RadiusKinetic", 3, SkillTarget.Kinetic), Skill("RadiusExplosive", 3, SkillTarget.Explosive), Skill("RadiusEnergy", 3, SkillTarget.Energy),
		Skill("RadiusRadar", 3, SkillTarget.Radar), Skill("BuffBaseBase", 3, SkillTarget.Base),
		Skill("IgnoreArmorKinetic", 4, SkillTarget.Kinetic), Skill("RadiusExplosionExplosive", 4, SkillTarget.Explosive), Skill("VulnerabilityEnergy", 4, SkillTarget.Energy),
		Skill("BuffRadarRadar", 4, SkillTarget.Radar), Skill("FrenzyBase", 4, SkillTarget.Base),
	};

	/// <summary>
	/// The params array lets a skill name one target or several, as Combothree does with three.
	/// </summary>
	private static System.Tuple<string, int, SkillTarget[]> Skill(string title, int row, params SkillTarget[] targets)
	{
		return System.Tuple.Create(title, row, targets);
	}

	/// <summary>A skill of the tree: its lamps, named after it, and its up and down buttons as children.</summary>
	private static GameObject SkillBlock(string title, int row, SkillTarget[] targets)
	{
		return Prefab.Asset("Skill" + title, g =>
		{
			Prefab.Add<SkillBlock>(g, "Priority", (SkillPriority)(row - 1), "Targets", targets.ToList(),
				"LampPrefab", Button<ButtonLampSkill>("Lamp" + title, -1, "ButtonSize", new Vector2(16, 16)),
				"LampPositions", new[] { new Vector2(-20, 30), new Vector2(0, 30), new Vector2(20, 30) });
			foreach (var type in new[] { ButtonSkillType.Up, ButtonSkillType.Down })
			{
				// Concatenating the enum name with the title gives child names such as
				// UpDamageKinetic and DownDamageKinetic.
				var button = Prefab.Child(g, type + title);
				// Up sits 40 to the right of the block and uses text 22, while Down sits 40 to the
				// left and uses text 23.
				button.transform.localPosition = new Vector3(type == ButtonSkillType.Up ? 40 : -40, 0, 0);
				AddButton<ButtonSkills>(button, type == ButtonSkillType.Up ? 22 : 23, "ButtonSize", new Vector2(48, 48), "buttonSkillType", type);
			}
		});
	}

	/// <summary>A mission's preview: its description, record (stars, score, difficulty) and either the difficulty buttons or the lock box.</summary>
	private static GameObject MissionPreview(string name, bool locked)
	{
		var description = Prefab.Asset(name + "Description", g => Part<MenuMissionDescription>(g, "TitleBox", TextBox(name + "Title", -1),
			"DetailsBox", TextBox(name + "Details", -1), "TargetBox", TextBox(name + "Target", 794)));
		var record = Prefab.Asset(name + "Record", g => Part<MenuMissionTTX>(g, "StarIconPrefab", Image("StarFull", 32, 32),
			"StarFadedIconPrefab", Image("StarFaded", 32, 32), "ScoreTextPrefab", TextBox(name + "Score", -1), "DifficultyTextPrefab", TextBox(name + "Difficulty", -1)));
		var lockBox = Prefab.Asset(name + "LockBox", g => Part<MenuMissionLockerBox>(g, "AdditionalText", TextBox(name + "LockText", 24)));
		// Unlike the other parts, this LED asset's name carries no preview prefix, so both
		// previews ask for the same name.
		var led = Prefab.Asset("DifficultyLed", g => Prefab.Add<ImageObjectAnimated>(g, "Material", SpriteMaterials.GUI_Sprites1, "UvCoordinates", new Rect(0, 0, 16, 16)));
		var difficulty = Prefab.Asset(name + "Difficulty", g => Part<DifficultBox>(g,
			"buttonsPrefabs", new[] { DifficultyType.Easy, DifficultyType.Normal, DifficultyType.Hard }
				.Select((d, i) => Button<ButtonDifficult>("Button" + d, 3108 + i, "Difficult", d, "LedPrefab", led)).ToArray(),
			"ButtonOffsets", new[] { new Vector3(0, 60, 0), new Vector3(0, 0, 0), new Vector3(0, -60, 0) }.ToList()));
		// Both the lock box and the difficulty box are handed over on every preview, and
		// IsLockerNeeded carries the locked flag that tells them apart.
		return Prefab.Asset(name, g => Prefab.Add<MenuMissionDetails>(g, "IsLockerNeeded", locked, "Background", Image("PreviewBack", 800, 600),
			"PreviewImage", Image("PreviewImage", 340, 340), "LockerImage", Image("PreviewLock", 340, 340),
			"MissionDescriptionBox", description, "InfoBox", record, "LockerBox", lockBox, "DifficultBox", difficulty));
	}
}
