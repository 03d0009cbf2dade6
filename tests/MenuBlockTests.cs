using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Menu pieces driven in-process on the main menu the host builds (its pool, sprites and GamePlay).</summary>
[Collection("engine")]
public class MenuBlockTests
{
	private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
	private readonly Player player;

	public MenuBlockTests()
	{
		// A new save folder per test keeps progress apart. Any alert still open is then answered
		// with its last button until none is left, so the commands reach the menus.
		player = new Player(HostRun.NewSaveFolder());
		while (EtceteraBinding.OpenAlert != null) player.Run("alert " + EtceteraBinding.OpenAlert.Buttons.Length);
	}

	/// <summary>Runs the commands and returns the script exceptions they logged.</summary>
	private string Exceptions(params string[] commands)
	{
		var errors = new StringWriter();
		TextWriter old = Console.Error;
		// Script exceptions go to standard error, so it is swapped for a buffer while the commands
		// run, and finally puts it back even if a command throws.
		Console.SetError(errors);
		try { foreach (string line in commands) player.Run(line); }
		finally { Console.SetError(old); }
		return errors.ToString();
	}

	/// <summary>
	/// Copies made from a prefab carry its name plus "(Clone)".
	/// </summary>
	private static int Count(string name) { return Engine.SceneObjects().Count(g => g.name == name + "(Clone)"); }

	[Fact]
	public void RobotHandGivesBackItsPartsWhenPutAwayAndShowsContentNoBiggerThanItsClamp()
	{
		// One Menu key press and one Escape, each followed by three seconds of frames.
		const string cycle = "key Menu\nwait 3\nkey Escape\nwait 3";
		Assert.Equal("", Exceptions(cycle.Split('\n')));
		// The HandBase count after the first cycle is the baseline that every later cycle must
		// give back.
		int parts = Count("HandBase");
		// The content size is set on the live hand before it is shown again, and the next show
		// must still leave its content alive.
		Engine.SceneObjects().First(g => g.name == "OptionsHand(Clone)").GetComponent<RobotHand>().ContentSize = new Vector2(40, 40);
		Assert.Equal("", Exceptions((cycle + "\n" + cycle + "\nkey Menu\nwait 3").Split('\n')));
		Assert.Equal(parts, Count("HandBase"));
		Assert.Contains(Engine.SceneObjects(), g => g.name == "OptionsContent(Clone)" && g.GetComponent<Container>().alive);
	}

	[Fact]
	public void SkillsMenuShownAgainWithinItsFadeKeepsItsNewContent()
	{
		// No buttons and no hiding on focus loss, so only Show and Hide drive this menu.
		GameObject prefab = Prefab.Asset("SkillsIPhone", g => Prefab.Add<MenuSkillsIPhone>(g, "buttonsPrefabs", new GameObject[0], "hideOnFocusLoss", false,
			"_menuSkillsContentPrefab", Prefab.Asset("SkillsIPhoneContent", c => c.AddComponent<FadeableContainerComponent>())));
		Container menu = ObjectPool.Get(prefab);
		menu.WakeUp();
		var skills = menu.myGameObject.GetComponent<MenuSkillsIPhone>();
		FieldInfo content = typeof(MenuSkillsIPhone).GetField("_menuSkillsContent", Private);
		skills.Show();
		player.Run("wait 3");
		skills.Hide();
		player.Run("wait 0.5");
		// Shown again half a second after Hide. The content this Show takes must outlive the
		// earlier hide's end.
		skills.Show();
		Assert.Equal("", Exceptions("wait 1"));
		Assert.True(((Container)content.GetValue(skills)).alive);
		skills.Hide();
		Assert.Equal("", Exceptions("wait 2"));
		// Two seconds after the last Hide, no content copy is left alive.
		Assert.Equal(0, Engine.SceneObjects().Count(g => g.name == "SkillsIPhoneContent(Clone)" && g.GetComponent<Container>().alive));
	}

	[Fact]
	public void BlocksWithoutTheirOptionalPrefabsWakeAndHibernate()
	{
		// The scores block gets only a caption prefab and the restart block gets none. Both must
		// wake and return without throwing.
		GameObject scores = Prefab.Asset("CaptionOnlyScores", g => Prefab.Add<ScoresBlock>(g, "captionPrefab", Prefab.Asset("ScoresCaption", c => { })));
		GameObject restart = Prefab.Asset("BareRestart", g => g.AddComponent<RestartBlock>());
		foreach (GameObject prefab in new[] { scores, restart })
		{
			Container block = ObjectPool.Get(prefab);
			block.WakeUp();
			block.ReturnToPool();
		}
		// Returning the scores block also releases its caption.
		Assert.Equal(0, Engine.SceneObjects().Count(g => g.name == "ScoresCaption(Clone)" && g.GetComponent<Container>().alive));
	}

	[Fact]
	public void StatisticsOfAMissionWithoutAFavouriteTowerLeaveTheEarlierTowerRowsToTheirNewOwners()
	{
		// A key or value prefab without a TextBox keeps the rows blank; no caption prefab shows no caption.
		GameObject key = Prefab.Asset("StatisticsKey", g => { });
		GameObject star = Prefab.Asset("StatisticsStar", g => Prefab.Add<ImageObject>(g, "Material", SpriteMaterials.GUI_Sprites1, "UvCoordinates", new Rect(0, 0, 16, 16)));
		GameObject prefab = Prefab.Asset("Statistics", g => Prefab.Add<StatisticsBlock>(g, "keyPrefab", key, "valuePrefab", Prefab.Asset("StatisticsValue", v => { }),
			"starsIconPrefab", star, "starsFadedIconPrefab", star));
		GameStatistics.Statistics mission = GamePlay.GameStatistics.missionStatistics;
		mission.Clear();
		// One spark tower gives the first block a tower row. After Clear, the second waking has
		// none.
		mission.TowerCreated(XmlTagsUnitType.spark);
		Container block = ObjectPool.Get(prefab);
		block.WakeUp();
		block.ReturnToPool();
		mission.Clear();
		block = ObjectPool.Get(prefab);
		block.WakeUp();
		// The key the earlier mission's tower row had is free now, and someone else takes it.
		Container other = ObjectPool.Get(key);
		other.WakeUp();
		// Returning the block must not hibernate the key that other now owns.
		block.ReturnToPool();
		Assert.True(other.alive);
	}

	[Fact]
	public void OddLampCountStandsInARow()
	{
		GameObject prefab = Prefab.Asset("Lamps", g => Prefab.Add<LampBlock>(g, "_lampsCount", 3, "_lampPrefab", Prefab.Asset("Lamp", l =>
		{
			Prefab.Add<ImageObjectAnimated>(l, "Material", SpriteMaterials.GUI_Sprites1, "UvCoordinates", new Rect(0, 0, 16, 16), "spriteSizeOnscreen", new Vector2(16, 16));
			l.AddComponent<BlinkingLed>();
		})));
		Container block = ObjectPool.Get(prefab);
		block.WakeUp();
		// _lamps is private, so it is read by reflection.
		var lamps = (List<BlinkingLed>)typeof(LampBlock).GetField("_lamps", Private).GetValue(block.myGameObject.GetComponent<LampBlock>());
		// Three lamps stand 18 apart, centred on zero: -18, 0, 18.
		Assert.Equal(new[] { -18f, 0f, 18f }, lamps.Select(l => l.transform.localPosition.x));
	}
}
