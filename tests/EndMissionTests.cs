using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class EndMissionTests
{
	// Map01Green: the intro ends on a tap, wave 1 is called; its four waves (nine units) pass the
	// base with no tower built, leaving 11 of 20 lives: a win with two stars.
	private const string Win = "wait 2\nalert 2\ntap 100 100\nwait 1\ntap 735 75\nwait 150\n";
	private const string Play = "wait 3\nclick ButtonPlay\nwait 4\n";

	private static string After(string output, string command) { return output.Substring(output.LastIndexOf("> " + command)); }

	[Fact]
	public void WonMissionShowsItsStatisticsAndScoreAndContinueLoadsTheNext()
	{
		string output = HostRun.Run(Win + "show\nclick ButtonMenuEndMissionContinue\nwait 4\nshow\n", null, "Map01Green");
		string end = output.Substring(0, output.IndexOf("> click"));
		Assert.Contains("[menu] MenuEndMission", end);
		Assert.Contains("[text] Mission complete", end);
		Assert.Contains("[text] Units missed", end);
		// Nine units passed: the last one's life, entry and points count before the victory.
		Assert.Contains("[text] 9\n[text] Money earned", end.Replace("\r", ""));
		Assert.Contains("[text] Score", end);
		Assert.Contains("1.00\n214", end.Replace("\r", ""));
		Assert.Contains("[gamecenter] score 214 -> grp.green", end);
		Assert.Contains("[text] Continue", end);
		Assert.Contains("[text] Retry", end);
		Assert.Contains("[text] Menu", end);
		Assert.Contains("[text] Mission: GREEN ROAD", After(output, "click ButtonMenuEndMissionContinue"));
	}

	[Fact]
	public void WinIsKeptInTheSlotOpensTheNextMissionGivesSkillPointsAndIsAnnounced()
	{
		string save = HostRun.NewSaveFolder();
		string won = HostRun.Run(Win + "click ButtonMenuEndMissionEscape\nwait 4\nshow\nclick ButtonOptions\nwait 4\nclick ButtonProfiles\nwait 4\nshow\n", save, "Map01Green");
		Assert.Contains("[gamecenter] achievement grp.GreenPlanetCompleted", won);
		string menu = won.Substring(won.IndexOf("> show"));
		Assert.Contains("[menu] MenuContentUnlocked", menu);
		Assert.Contains("New missions on this planet:\nGreen Road", menu.Replace("\r", ""));
		Assert.Contains("[text] Slot 1: 4%", After(won, "click ButtonProfiles"));
		Assert.Single(Regex.Matches(won, "no product data"));

		string output = HostRun.Run(Play + "show\nclick PlanetPlanet1Green\nwait 4\nshow\nclick ButtonMissionSkills\nwait 4\nshow\n", save);
		Assert.Contains("[text] 2", output.Substring(0, output.IndexOf("> click PlanetPlanet1Green")));
		string missions = After(output, "click PlanetPlanet1Green");
		// Two stars open mission 2 (2 needed), not missions 3 to 6.
		Assert.Equal(4, Regex.Matches(missions.Substring(0, missions.IndexOf("> click", 1)), Regex.Escape("[text] Locked")).Count);
		Assert.Contains("[text] 2", After(output, "click ButtonMissionSkills"));
	}

	[Fact]
	public void EscapePausesQuitSavesAndContinueRestoresTheMissionWhichIsLostWithNoLivesAndRetriedAfresh()
	{
		string save = HostRun.NewSaveFolder();
		string paused = HostRun.Run("wait 2\nalert 2\ntap 100 100\nwait 1\ntap 735 75\nwait 3\nkey Escape\nwait 1\nshow\nkey Escape\nwait 1\nshow\nkey Escape\nwait 3\nshow\n", save, "Map01Green");
		string[] shows = paused.Split("> show");
		Assert.Contains("[text] Mission: LANDING", shows[1]);
		Assert.Contains("[text] Waves to hold: 3", shows[1]);
		Assert.DoesNotContain("[menu] MenuQuit", shows[1]);
		Assert.Contains("[menu] MenuQuit", shows[2]);
		Assert.Contains("[menu] MenuMain", shows[3]);
		string slot = Path.Combine(save, "Slot1.save");
		Assert.Contains("map_unit_", File.ReadAllText(slot));
		File.WriteAllText(slot, Regex.Replace(File.ReadAllText(slot), "\nLives\t\\d+", "\nLives\t1"));

		string output = HostRun.Run(Play + "show\nclick ButtonLoadGameOk\nwait 4\ntap 100 100\nwait 0.5\nshow\nwait 30\nshow\nclick ButtonMenuEndMissionRetry\nwait 4\nshow\n", save);
		Assert.Contains("[menu] MenuLoadGame", output.Substring(0, output.IndexOf("> click ButtonLoadGameOk")));
		string continued = output.Substring(output.IndexOf("> tap 100 100"), output.IndexOf("> wait 30") - output.IndexOf("> tap 100 100"));
		Assert.Contains("[text] 0\n[text] 1\n[text] Wave 1/4", continued.Replace("\r", ""));
		Assert.Contains("[text] 300", continued);
		string lost = output.Substring(output.IndexOf("> wait 30"), output.IndexOf("> click ButtonMenuEndMissionRetry") - output.IndexOf("> wait 30"));
		Assert.Contains("[text] Mission failed", lost);
		Assert.DoesNotContain("[text] Continue", lost);
		// Retry starts the mission afresh, not from the save it was continued from.
		Assert.Contains("[text] Waves to hold: 4", After(output, "click ButtonMenuEndMissionRetry"));
	}

	[Fact]
	public void QuitFromTheOpeningLevelInfoLeavesTheMainMenuWorking()
	{
		string output = HostRun.Run("wait 2\nalert 2\nkey Escape\nwait 1\nkey Escape\nwait 3\nclick ButtonPlay\nwait 4\nshow\n", null, "Map01Green");
		Assert.Contains("[menu] MenuLoadGame", After(output, "show"));
	}

	[Fact]
	public void PausedMissionStandsUntilItsLevelInfoIsTappedAndThenMovesOn()
	{
		// Wave 1's first unit reaches the base about seven seconds after the call.
		string output = HostRun.Run("wait 2\nalert 2\ntap 100 100\nwait 1\ntap 735 75\nwait 3\nkey Escape\nwait 6\nshow\ntap 512 300\nwait 4\nshow\n", null, "Map01Green");
		string[] shows = output.Replace("\r", "").Split("> show");
		Assert.Contains("[text] Waves to hold: 3", shows[1]);
		Assert.Contains("[text] 20\n", shows[1]);
		Assert.DoesNotContain("Waves to hold", shows[2]);
		Assert.Contains("[text] Wave 1/4", shows[2]);
		Assert.Contains("[text] 19\n", shows[2]);
	}

	[Fact]
	public void PausedMissionIsRetriedAfterAConfirmationAndTheRetryKeepsNothingOfTheFirstAttempt()
	{
		// A spark is built and wave 1 is on the road when the pause's Retry is declined, then confirmed.
		string output = HostRun.Run("wait 2\nalert 2\ntap 100 100\nwait 1\nclick Build_spark\ncell 5 4\nwait 0.5\nclick ButtonBuildOk\nwait 2\ntap 735 75\nwait 8\n" +
			"key Escape\nwait 1\nclick ButtonPauseRetry\nwait 1\nshow\nclick RestartMenuButtonNo\nwait 1\nshow\nclick ButtonPauseRetry\nwait 1\nclick RestartMenuButtonOk\nwait 3\n" +
			Win + "show\n", null, "Map01Green");
		string[] shows = output.Replace("\r", "").Split("> show");
		Assert.Contains("[menu] MenuRestart", shows[1]);
		Assert.DoesNotContain("[menu] MenuRestart", shows[2]);
		Assert.Contains("[text] 18\n", shows[2]);
		// The retry ends when its own units are gone, with no rank score for the spark of the first attempt.
		Assert.Contains("[text] Mission complete", shows[3]);
		Assert.Contains("214\n0\n0\n0\n1.00\n214", shows[3]);
	}

	[Fact]
	public void TutorialShowsItsHelpAndHintsAndTheGameWaitsWhileOneIsShown()
	{
		string output = HostRun.Run("wait 2\nshow\nalert 2\ntap 100 100\nwait 2\nshow\nkey Escape\nwait 2\ntap 735 75\nwait 8\nshow\nwait 5\nshow\nclick TutorialFocus\nwait 5\nshow\n", null, "Map02Green");
		string[] shows = output.Split("> show");
		Assert.Contains("[text] Sell a tower to get half of its price back.", shows[1]);
		Assert.Contains("[text] How to play:", shows[2]);
		Assert.Contains("[text] The enemy is coming! Build towers next to the road.\n", shows[3].Replace("\r", ""));
		Assert.Contains("[text] 20\n", shows[3].Replace("\r", ""));
		Assert.Contains("[text] The enemy is coming!", shows[4]);
		Assert.Contains("[text] 20\n", shows[4].Replace("\r", ""));
		Assert.DoesNotContain("[text] The enemy is coming!", shows[5]);
		Assert.DoesNotContain("[text] 20\n", shows[5].Replace("\r", ""));
	}
}

[Collection("engine")]
public class LastMissionTests
{
	[Fact]
	public void WinningTheLastMissionOfTheGameIsCongratulated()
	{
		// The first three planets and three black missions won open the last mission; the black planet is bought.
		string save = HostRun.NewSaveFolder(), slot = "";
		for (int planet = 0, n = 0; planet < 4; planet++)
			for (int mission = 1; mission <= (planet < 3 ? 6 : 3); mission++)
				slot += n++ + "SavedMissionParameters\t" + planet + "_" + mission + "_1_100_2\n";
		File.WriteAllText(Path.Combine(save, "Slot1.save"), slot);
		var output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try
		{
			// The game's statics outlive an earlier in-process run: the slot and its progress are read afresh.
			UnityEngine.Application.persistentDataPath = save;
			Persist.LoadActualPersistSlot(PersistSlot.Slot1);
			if (GamePlay.GameProgress != null) GamePlay.GameProgress.LoadDataForSlots();
			var player = new Player(save);
			// An alert an earlier test in this process left open comes before the restore offer; each is answered with its last button.
			while (EtceteraBinding.OpenAlert != null) player.Run("alert " + EtceteraBinding.OpenAlert.Buttons.Length);
			StoreKitBinding.PayNextPurchaseForTests();
			// Mission 4 of 4 is won with no tower built; Menu goes back to the main menu.
			foreach (string line in ("wait 3\nclick ButtonPlay\nwait 4\nclick PlanetPlanet4Black\nwait 4\nalert 2\nwait 4\nclick ButtonNextMission\nwait 2\n" +
				"click ButtonNextMission\nwait 2\nclick ButtonNextMission\nwait 2\nclick ButtonStartMission\nwait 6\ntap 100 100\nwait 1\ntap 735 75\nwait 200\n" +
				"show\nclick ButtonMenuEndMissionEscape\nwait 4\nshow\nclick ButtonCongratulationsOk\nwait 4\nshow\n").Split('\n'))
				player.Run(line);
		}
		finally
		{
			Console.SetOut(console);
		}
		string[] shows = output.ToString().Replace("\r", "").Split("> show");
		Assert.Contains("SavedMissionParameters\t3_4_", File.ReadAllText(Path.Combine(save, "Slot1.save")));
		Assert.Contains("[text] Mission complete", shows[1]);
		Assert.Contains("[menu] MenuCongratulations", shows[2]);
		Assert.Contains("[text] Congratulations!", shows[2]);
		Assert.Contains("[menu] MenuCredits", shows[3]);
	}
}
