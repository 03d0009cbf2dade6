using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class MenuFlowTests
{
	/// <summary>
	/// Let the start settle, decline the first-start restore alert, press Play and wait for the
	/// planets menu.
	/// </summary>
	private const string Play = "wait 3\nalert 2\nclick ButtonPlay\nwait 4\n";
	/// <summary>
	/// Reaches the slot list through Options, then Profiles.
	/// </summary>
	private const string Slots = "wait 3\nalert 2\nclick ButtonOptions\nwait 4\nclick ButtonProfiles\nwait 4\n";
	/// <summary>
	/// Built on Play, so the first-start alert is declined before the skill tree opens.
	/// </summary>
	private const string Skills = Play + "click ButtonSkill\nwait 4\n";

	/// <summary>A slot whose missions were won (planet_code_difficulty_score_stars records), as GameProgress saves them.</summary>
	private static string SaveWithWins(params string[] records)
	{
		string save = HostRun.NewSaveFolder();
		// Records are keyed 0SavedMissionParameters, 1SavedMissionParameters and so on, one
		// tab-separated line each, appended to Slot1.save.
		for (int i = 0; i < records.Length; i++) File.AppendAllText(Path.Combine(save, "Slot1.save"), i + "SavedMissionParameters\t" + records[i] + "\n");
		return save;
	}

	/// <summary>
	/// Returns from the last run of the command to the end. A command that never ran gives index
	/// -1, and Substring throws.
	/// </summary>
	private static string After(string output, string command) { return output.Substring(output.LastIndexOf("> " + command)); }

	/// <summary>
	/// Escaped because the texts hold "[" and "]".
	/// </summary>
	private static int Count(string output, string text) { return Regex.Matches(output, Regex.Escape(text)).Count; }

	[Fact]
	public void ChosenSlotBecomesActiveAndClearingSetsItsProgressToZero()
	{
		string save = HostRun.NewSaveFolder();
		// Slot 1 starts at 17%, which the first show must report.
		File.WriteAllText(Path.Combine(save, "PlayerPrefs.txt"), "0\t17\n");
		string output = HostRun.Run(Slots + "show\nclick ButtonSlot2\nwait 4\n" + Slots + "show\nclick ButtonClearSlot1\nwait 1\nshow\nclick ButtonSlotsBack\nwait 4\nshow\nclick ButtonSlot1\n", save);
		string first = output.Substring(0, output.IndexOf("> click ButtonSlot2"));
		// The active slot's button shows as Locked.
		Assert.Contains("[button] ButtonSlot1 Locked", first);
		Assert.Contains("[text] Slot 1: 17%", first);
		string switched = After(output, "click ButtonSlot2");
		Assert.Contains("[button] ButtonSlot2 Locked", switched);
		Assert.DoesNotContain("[button] ButtonSlot1 Locked", switched);
		Assert.Contains("[text] Slot 1: 0%", After(output, "click ButtonClearSlot1"));
		Assert.DoesNotContain("[text] Slot", After(output, "click ButtonSlotsBack"));
		// After Back the slot list is gone, so the last click finds no ButtonSlot1.
		Assert.Contains("no enabled collider on screen named ButtonSlot1", output);
	}

	[Fact]
	public void PlayGoesToPlanetsOrOffersTheSavedMission()
	{
		string save = HostRun.NewSaveFolder();
		Assert.Contains("[menu] MenuPlanets", HostRun.Run(Play + "show\n", save));
		// A mission left running is saved when the game quits.
		HostRun.Run(Play + "click PlanetPlanet1Green\nwait 4\nclick ButtonStartMission\nwait 4\n", save);
		// With a saved mission, Play offers MenuLoadGame first, and New game goes on to the
		// planets.
		string offer = HostRun.Run(Play + "show\nclick ButtonNewGame\nwait 4\nshow\n", save);
		Assert.Contains("[menu] MenuLoadGame", offer.Substring(0, offer.IndexOf("> click ButtonNewGame")));
		Assert.Contains("[menu] MenuPlanets", After(offer, "click ButtonNewGame"));
		Assert.Contains("[menu] MenuPlanets", After(HostRun.Run(Play + "click ButtonLoadGameCancel\nwait 4\nshow\n", save), "click ButtonLoadGameCancel"));
		// Ok loads the saved mission, so neither menu stays up.
		string loaded = After(HostRun.Run(Play + "click ButtonLoadGameOk\nwait 4\nshow\n", save), "click ButtonLoadGameOk");
		Assert.DoesNotContain("[menu] MenuLoadGame", loaded);
		Assert.DoesNotContain("[menu] MenuPlanets", loaded);
	}

	[Fact]
	public void PlanetShowsItsMissionsAndStartLoadsOnlyAnOpenOne()
	{
		// Planet 0, mission 1, difficulty 1, score 500, three stars.
		string save = SaveWithWins("0_1_1_500_3");
		string output = HostRun.Run(Play + "show\nclick PlanetPlanet1Green\nwait 4\nshow\nclick ButtonHard\n" +
			"click ButtonNextMission\nwait 2\nclick ButtonNextMission\nwait 2\nclick ButtonStartMission\nwait 3\nshow\n" +
			"click ButtonPrevMission\nwait 2\nclick ButtonStartMission\nwait 4\nshow\n", save);
		// The planets menu shows the three stars won.
		Assert.Contains("[text] 3", output.Substring(0, output.IndexOf("> click PlanetPlanet1Green")));
		string missions = After(output, "click PlanetPlanet1Green");
		Assert.Contains("[text] Landing. Mission 1 of 6", missions);
		Assert.Contains("[text] 500", missions);
		Assert.Contains("[text] Normal", missions);
		// Three stars open mission 2 (2 needed), not missions 3 to 6.
		Assert.Equal(4, Count(missions.Substring(0, missions.IndexOf("> click ButtonHard")), "[text] Locked"));
		Assert.Contains("[text] Locked. Stars needed: 4", missions);
		int start = output.IndexOf("> click ButtonStartMission");
		// Start on the locked third mission leaves MenuMissions up. Back on mission 2, Start loads
		// it.
		Assert.Contains("[menu] MenuMissions", output.Substring(start, output.IndexOf("> click ButtonPrevMission") - start));
		Assert.DoesNotContain("[menu] MenuMissions", After(output, "click ButtonStartMission"));
		// The Hard choice is saved with the started mission as Difficult 2.
		Assert.Contains("Difficult\t2", File.ReadAllText(Path.Combine(save, "Slot1.save")));
	}

	[Fact]
	public void UnboughtPlanetIsOfferedAndItsMissionDoesNotStartWhateverTheStars()
	{
		// Twelve stars from four wins on the first planet still do not open the unbought second
		// one.
		string save = SaveWithWins("0_1_1_500_3", "0_2_1_500_3", "0_3_1_500_3", "0_4_1_500_3");
		string output = HostRun.Run(Play + "click PlanetPlanet2Red\nwait 4\nshow\nalert 1\nalert 1\nwait 3\nshow\nclick ButtonStartMission\nwait 4\nshow\n", save);
		Assert.Contains("[menu] MenuPurchase", output.Substring(0, output.IndexOf("> alert 1")));
		Assert.Contains("[menu] MenuMissions", After(output, "wait 3"));
		Assert.Equal(6, Count(After(output, "wait 3"), "[text] Locked"));
		string start = After(output, "click ButtonStartMission");
		Assert.Contains("[menu] MenuPurchase", start);
		Assert.DoesNotContain("[menu] MenuNextWave", start);
	}

	[Fact]
	public void SkillPointsAreSpentAndTakenBackAndOnlyDoneKeepsThem()
	{
		string save = HostRun.NewSaveFolder();
		File.WriteAllText(Path.Combine(save, "Slot1.save"), "SkillPoints\t3\n");
		// Two Ups and one Down spend one point: 2 left and one lamp lit.
		string spent = HostRun.Run(Skills + "show\nclick UpDamageKinetic\nclick UpDamageKinetic\nclick DownDamageKinetic\nwait 1\nshow\nclick ButtonSkillsDone\nwait 3\n", save);
		Assert.Contains("[text] 3", spent.Substring(0, spent.IndexOf("> click UpDamageKinetic")));
		string tree = After(spent, "show");
		Assert.Equal(1, Count(tree, "[button] LampDamageKinetic Down"));
		Assert.Contains("[text] 2", tree);
		Assert.Contains("[button] SkillCombothree Locked", tree);

		// Same save again: the point kept by Done is still there, and Cancel drops the newly spent
		// one.
		string kept = HostRun.Run(Skills + "show\nclick UpDamageKinetic\nclick ButtonSkillsCancel\nwait 3\n" + "click ButtonSkill\nwait 4\nshow\n", save);
		Assert.Equal(1, Count(kept.Substring(0, kept.IndexOf("> click UpDamageKinetic")), "[button] LampDamageKinetic Down"));
		Assert.Equal(1, Count(After(kept, "show"), "[button] LampDamageKinetic Down"));
		Assert.Contains("[text] 2", After(kept, "show"));
	}

	[Fact]
	public void SkillsHelpOpensOverTheTreeAndHidesOnASecondTapOutsideIt()
	{
		string save = HostRun.NewSaveFolder();
		File.WriteAllText(Path.Combine(save, "Slot1.save"), "SkillPoints\t3\n");
		string[] shows = HostRun.Run(Skills + "click ButtonOk\nwait 2\ntap 512 384\nwait 1\nshow\ntap 900 700\nwait 2\nshow\n" +
			"click UpDamageKinetic\nclick ButtonSkillsDone\nwait 3\nclick ButtonSkill\nwait 4\nshow\n", save).Replace("\r", "").Split("> show");
		Assert.Contains("[menu] MenuSkills\n[menu] MenuSkillsHelp", shows[1]);
		Assert.Contains("[menu] MenuSkills\n", shows[2]);
		Assert.DoesNotContain("MenuSkillsHelp", shows[2]);
		// Opening and closing the help does not stop Done from keeping the spent point.
		Assert.Equal(1, Count(shows[3], "[button] LampDamageKinetic Down"));
	}
}
