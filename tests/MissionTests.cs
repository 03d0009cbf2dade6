using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class MissionTests
{
	// The intro ends on a tap anywhere; the first wave's indicator then sits at 730 75.
	private const string Intro = "wait 2\nalert 2\ntap 100 100\n";

	/// <summary>What each "show" printed, in order.</summary>
	private static string[] Shows(string output)
	{
		return output.Split("> show").Skip(1).ToArray();
	}

	[Fact]
	public void MissionStartsWithLevelInfoThenHud()
	{
		string[] shows = Shows(HostRun.Run("wait 2\nshow\n" + Intro + "wait 2\nshow\n", null, "Map01Green"));
		Assert.Contains("[menu] LevelInfoMenu", shows[0]);
		Assert.Contains("[text] Mission: LANDING", shows[0]);
		Assert.Contains("[text] Target: survive all waves", shows[0]);
		Assert.DoesNotContain("[menu] LevelInfoMenu", shows[1]);
		Assert.Contains("[menu] HUD", shows[1]);
		Assert.Contains("[text] 300\n", shows[1].Replace("\r", ""));
		Assert.Contains("[text] 0\n[text] 20\n[text] Wave 1/4", shows[1].Replace("\r", ""));
	}

	[Fact]
	public void IntroEndsByItselfWhenTheCameraHasTurned()
	{
		// The opening turn of the camera takes 450 frames (15 s); its end sweeps the intro away.
		string[] shows = Shows(HostRun.Run("wait 14\nshow\nwait 3\nshow\n", null, "Map01Green"));
		Assert.Contains("[menu] LevelInfoMenu", shows[0]);
		Assert.DoesNotContain("[menu] LevelInfoMenu", shows[1]);
		Assert.Contains("[text] Wave 1/4", shows[1]);
	}

	[Fact]
	public void WavesComeOnCountdownOrCallAndDriveToTheBaseAtTheirSpeed()
	{
		// Wave 1 (trikes, 0.6 s a cell over 10 cells) is called at once; wave 2 (buggies, 0.5 s)
		// comes 20 s after wave 1 has spawned; wave 3 is a transporter (1 s) carrying a trike.
		string[] shows = Shows(HostRun.Run(Intro + "wait 1\ntap 735 75\nwait 5\nshow\nwait 2\nshow\nwait 15\nshow\nwait 4\nshow\nwait 4\nshow\nwait 28\nshow\n", null, "Map01Green"));
		Assert.Contains("[text] 20\n", shows[0].Replace("\r", ""));
		Assert.Contains("[text] 19\n", shows[1]);
		Assert.Contains("[text] 17\n[text] Wave 1/4", shows[2]);
		Assert.Contains("[text] 17\n[text] Wave 2/4", shows[3]);
		Assert.Contains("[text] 15\n[text] Wave 2/4", shows[4]);
		Assert.Contains("[text] 13\n[text] Wave 3/4", shows[5]);
	}

	[Fact]
	public void DiggerCutsAcrossThePlateauWhereTheRoadBends()
	{
		// Map03Green's road bends round a plateau block; a digger (1.4 s a road cell, 1.8 s a plateau
		// cell) drives straight across: 7 road and 3 plateau cells, 15 s, where the road's 16 take 22.
		string[] shows = Shows(HostRun.Run(Intro + "wait 1\ntap 735 75\nwait 14\nshow\nwait 2\nshow\n", null, "Map03Green"));
		Assert.Contains("[text] 20\n[text] Wave 1/4", shows[0].Replace("\r", ""));
		Assert.Contains("[text] 19\n[text] Wave 1/4", shows[1].Replace("\r", ""));
	}

	[Fact]
	public void BrokenGateIsRestoredFreeThenOffersTheStoreWhichRefuses()
	{
		// Rocket launchers wear the gate down: each rocket lands after the launch clip and its flight, so the gate
		// falls during wave 3 only after a 13th unit has reached the base; then the game stops.
		string output = HostRun.Run(Intro + "wait 33\nshow\nwait 77\nshow\nwait 30\nshow\nclick ButtonRestoreGate\nwait 1\nshow\n" +
			"wait 75\nclick ButtonRestoreGate\nwait 90\nshow\nclick ButtonRestoreGate\n", null, "Map06Green");
		string[] shows = Shows(output);
		Assert.Contains("[text] 19\n", shows[0]);
		Assert.Contains("[text] Free restorations left: 2", shows[1]);
		Assert.DoesNotContain("[text] Mission: GREEN SIEGE", shows[1]);
		Assert.DoesNotContain("[button] ButtonRestoreGate Locked", shows[1]);
		// Stopped: 30 s later no more lives are lost.
		Assert.Contains("[text] 0\n[text] 7\n", shows[1].Replace("\r", ""));
		Assert.Contains("[text] 0\n[text] 7\n", shows[2].Replace("\r", ""));
		Assert.Contains("[button] ButtonRestoreGate Locked", shows[3]);
		Assert.Contains("[text] 20\n", shows[3]);
		Assert.DoesNotContain("Free restorations left", shows[3]);
		Assert.Contains("[text] Free restorations left: 0", shows[4]);
		Assert.Contains("[store] purchase refused: ", output);
	}

	[Fact]
	public void ContinuedMissionKeepsItsFallenGateAndItsUnitsHpAndArmour()
	{
		string save = HostRun.NewSaveFolder(), slot = Path.Combine(save, "Slot1.save");
		HostRun.Run(Intro + "wait 110\nkey Escape\nwait 1\nkey Escape\nwait 3\n", save, "Map06Green");
		File.WriteAllText(slot, Regex.Replace(Regex.Replace(File.ReadAllText(slot), "_Hp\t\\d+\n", "_Hp\t94.2\n"), "_Armor\t\\d+", "_Armor\t0"));
		string[] shows = Shows(HostRun.Run("wait 3\nclick ButtonPlay\nwait 4\nclick ButtonLoadGameOk\nwait 4\ntap 100 100\nwait 2\nshow\nwait 10\nshow\n" +
			"key Escape\nwait 1\nkey Escape\nwait 3\n", save));
		// The gate is down: the game stands still and the restoration is offered.
		Assert.Contains("[text] Free restorations left: 2", shows[0]);
		Assert.DoesNotContain("[button] ButtonRestoreGate Locked", shows[0]);
		Assert.Contains("[text] 0\n[text] 7\n", shows[0].Replace("\r", ""));
		Assert.Contains("[text] 0\n[text] 7\n", shows[1].Replace("\r", ""));
		// Saved again, the units keep the HP and armour they were continued with.
		string saved = File.ReadAllText(slot);
		Assert.Contains("_Hp\t94.2\n", saved);
		Assert.DoesNotContain("_Armor\t14", saved);
	}

	[Fact]
	public void OneFingerPansTwoFingersZoomAndTurn()
	{
		string output = HostRun.Run(Intro + "wait 3\ncell 5 4\ndrag 500 400 -200 0\ncell 5 4\ndrag 400 384 -100 0 600 384 100 0\ncell 5 4\n" +
			"drag 512 284 30 0 512 484 -30 0\ncell 5 4\n", null, "Map01Green");
		var points = Regex.Matches(output, @"cell 5 4 at (\d+ \d+)").Select(m => m.Groups[1].Value).ToArray();
		Assert.Equal(new[] { "512 351", "413 357", "393 347", "392 337" }, points);
	}

	[Fact]
	public void MissionOfAnUnboughtPlanetSendsBackToTheMenu()
	{
		string output = HostRun.Run("wait 2\nshow\n", null, "Map01Red");
		Assert.Contains("[menu] MenuMain", output);
		Assert.DoesNotContain("[menu] HUD", output);
	}
}
