/*
 * Drives the whole game through HostRun with scripted commands and asserts on the text log it
 * prints. The commands are wait, click, alert, tap, cell and show. The checks cover store prompts
 * and refusals, leaderboard and achievement reports, link and mail actions, and a won mission's
 * score and screenshot posts. A save folder passed to several runs carries state between them.
 * Start declines the first-start restore prompt.
 */
using System;
using System.IO;
using Xunit;

public class ServiceTests
{
	// A first start asks once whether to restore purchases; "alert 2" declines.
	private const string Start = "wait 3\nalert 2\n";

	/// <summary>
	/// Cuts the output at the last echo of that command, so only what followed its final use is
	/// checked; with no echo LastIndexOf gives -1 and Substring throws.
	/// </summary>
	private static string After(string output, string command) { return output.Substring(output.LastIndexOf("> " + command)); }

	[Fact]
	public void FirstStartRestoresPurchasesOnceAndFindsNone()
	{
		string save = HostRun.NewSaveFolder();
		// The ButtonPlay click comes while the restore alert is open and must reach nothing; alert
		// 1 then accepts the restore, and a second run on the same save must not ask again.
		string first = HostRun.Run("wait 3\nshow\nclick ButtonPlay\nalert 1\nwait 1\nshow\n", save);
		Assert.Contains("[alert] Restore purchases: Restore your earlier purchases?  [1] Ok  [2] Cancel", first);
		Assert.Contains("an alert is open: click reaches nothing", first);
		Assert.Contains("[store] restore: no completed transactions found", first);
		Assert.Contains("[text] Buy planets", After(first, "show"));
		Assert.DoesNotContain("Restore purchases", HostRun.Run("wait 3\nshow\n", save));
	}

	[Fact]
	public void PlanetsOfferedAllOrOneAreRefusedAndStayLocked()
	{
		// In the unlock prompt alert 2 picks the single planet; the next alert 1 answers the
		// dialog that follows.
		string output = HostRun.Run(Start + "click ButtonPurchase\nalert 2\nalert 1\n" +
			"click ButtonPlay\nwait 4\nclick PlanetPlanet3Brown\nwait 4\nshow\n");
		Assert.Contains("[alert] Unlock planet: Unlock all planets for 1.99 or only this planet for 0.99.  [1] All planets  [2] This planet", output);
		Assert.Contains("[store] purchase refused: ", output);
		// The interface is free again: Play works, and the planet is still for sale.
		Assert.Contains("[menu] MenuPurchase", After(output, "show"));
	}

	[Fact]
	public void DonationIsRefusedAndBackReturnsToThePlanetsWithNoStarsGiven()
	{
		string output = HostRun.Run(Start + "click ButtonPlay\nwait 4\nclick ButtonByuStars\nwait 4\nshow\nclick ButtonDonate1\nalert 1\n" +
			"click ButtonDonateBack\nwait 4\nshow\n");
		Assert.Contains("[menu] MenuDonate", output);
		Assert.Contains("[store] purchase refused: ", output);
		string back = After(output, "show");
		Assert.Contains("[menu] MenuPlanets", back);
		// Carriage returns are removed so the line-end match holds whatever newline the host
		// writes; the 0 shows no stars were given.
		Assert.Contains("[text] Buy stars\n", back.Replace("\r", ""));
		Assert.Contains("[text] 0\n", back.Replace("\r", ""));
	}

	[Fact]
	public void LeaderboardsButtonShowsTheTotalBoardAndMaxedSkillsAreReported()
	{
		string save = HostRun.NewSaveFolder();
		// Four skills are set to level 3 in the slot, so leaving the skill screen reports the
		// maxed radar skill.
		File.WriteAllText(Path.Combine(save, "Slot1.save"), "RadiusBase\t3\nHealBaseBase\t3\nBuffBaseBase\t3\nFrenzyBase\t3\n");
		// The first ButtonLeaderBoards picks [2] in the chooser and the second [1], so both boards
		// are shown.
		string output = HostRun.Run(Start + "click ButtonLeaderBoards\nalert 2\nwait 1\nclick ButtonLeaderBoards\nalert 1\nwait 1\n" +
			"click ButtonPlay\nwait 4\nclick ButtonSkill\nwait 4\nclick ButtonSkillsDone\nwait 1\n", save);
		Assert.Contains("[alert] Leaderboards:   [1] Achievements  [2] Leaderboards", output);
		Assert.Contains("[gamecenter] leaderboard grp.total (AllTime) shown", output);
		Assert.Contains("[gamecenter] achievements board shown", output);
		Assert.Contains("[gamecenter] achievement grp.MaxBaseRadarSkill 100%", output);
	}

	[Fact]
	public void LinkButtonsSendAndOpenTheirAddressesAndThePromoHandOpensItsOwn()
	{
		string output = HostRun.Run("wait 3\nalert 2\nclick ButtonBunny\nclick MoreGamesButton\nclick ButtonInviteChinaFriend\nclick ButtonSite\nwait 3\nclick ButtonBunny\n");
		// Before the wait ButtonBunny has no collider; only the click after wait 3 opens the promo
		// address, so that address is checked only in the output after the last click.
		Assert.Contains("no enabled collider on screen named ButtonBunny", output);
		Assert.Contains("[url] http://www.moregames.example/?u=REFERRAL_ID", output);
		Assert.Contains("[mail] would send: invite a friend (language en)", output);
		Assert.Contains("[url] " + Scenes.SiteAddress, output);
		Assert.Contains("[url] http://www.crosspromo.example/redirect?lang=en", After(output, "click ButtonBunny"));
	}

	[Fact]
	public void WonMissionReportsTheTotalScoreAndItsScreenshotIsPostedWithTheScore()
	{
		// Two spark towers beside the road win the first green mission.
		const string build = "wait 1\nclick Build_spark\nclick ButtonBuildOk\nwait 3\n";
		string save = HostRun.NewSaveFolder();
		// wait 120 lets the mission on Map01Green end before the screenshot menu is opened.
		string output = HostRun.Run(Start + "tap 100 100\nwait 2\ncell 5 5\n" + build + "cell 6 3\n" + build + "tap 735 75\nwait 120\n" +
			"click ButtonMenuEndMissionScreenshot\nwait 3\nshow\nclick ScreenshotMenuFacebookButton\nclick ScreenshotMenuTwitterButton\n" +
			"click ScreenMenuButtonBack\nwait 3\nshow\n", save, "Map01Green");
		Assert.Matches(@"\[gamecenter\] score \d+ -> grp\.total", output);
		Assert.Contains("[gamecenter] achievement grp.MissionTime 100%", output);
		Assert.Contains("[gamecenter] achievement grp.GreenPlanetCompleted 16", output);
		Assert.Contains("[screenshot] screenshot.png", output);
		Assert.True(File.Exists(Path.Combine(save, "screenshot.png")));
		Assert.Contains("[menu] ScreenMenu", output);
		Assert.Matches("would post to facebook: \"I scored \\d+ points defending my base!\" image screenshot.png caption \"My base under attack\"", output);
		Assert.Contains("[social] would post to twitter: \"I scored", output);
		Assert.Contains("[menu] MenuEndMission", After(output, "show"));
	}
}

[Collection("engine")]
public class RecordedPurchaseTests
{
	[Fact]
	public void PlanetBoughtThroughTheStoreOpensAndOnlyThatOne()
	{
		var output = new StringWriter();
		// Console output is captured in process, so this class joins the engine collection and
		// puts Console.Out back in finally even if a step throws.
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try
		{
			var player = new Player(HostRun.NewSaveFolder());
			// The next purchase is paid, so the red planet's unlock goes through instead of being
			// refused.
			StoreKitBinding.PayNextPurchaseForTests();
			foreach (string line in new[] { "wait 3", "alert 2", "click ButtonPlay", "wait 4", "click PlanetPlanet2Red", "wait 4", "alert 2",
				"wait 4", "show", "click ButtonMissionsBack", "wait 4", "click PlanetPlanet3Brown", "wait 4", "show" })
				player.Run(line);
		}
		finally
		{
			Console.SetOut(console);
		}
		string text = output.ToString();
		// Splitting at the brown planet click separates the bought planet's result, the missions
		// menu, from the other planet's purchase menu.
		int brown = text.IndexOf("> click PlanetPlanet3Brown");
		Assert.Contains("[menu] MenuMissions", text.Substring(0, brown));
		Assert.DoesNotContain("[menu] MenuPurchase", text.Substring(0, brown));
		Assert.Contains("[menu] MenuPurchase", text.Substring(brown));
	}
}
