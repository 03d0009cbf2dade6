using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class TowerTests
{
	// The intro ends on a tap; the build menu's items then sit at the bottom. A tower is put one cell
	// ahead of the finger along the camera's yaw: a tap on cell X Z builds at X+1 Z-1.
	private const string Intro = "wait 2\nalert 2\ntap 100 100\nwait 1\n";

	private static string Build(string item, int x, int z)
	{
		return string.Format("click Build_{0}\ncell {1} {2}\nwait 0.5\nclick ButtonBuildOk\nwait 2\n", item, x, z);
	}

	private const string Quit = "key Escape\nwait 1\nkey Escape\nwait 1\nkey Escape\nwait 3\n";
	private const string Continue = "wait 3\nclick ButtonPlay\nwait 4\nclick ButtonLoadGameOk\nwait 4\ntap 100 100\nwait 1\n";
	// Two sparks, at 6 3 and 6 5, saved on quit.
	private static readonly string Sparks = Build("spark", 5, 4) + Build("spark", 5, 6);

	/// <summary>A mission saved on quit after the commands.</summary>
	private static string Saved(string commands)
	{
		string save = HostRun.NewSaveFolder();
		HostRun.Run(Intro + commands + Quit, save, "Map01Green");
		return save;
	}

	/// <summary>A copy of the save with its slot's values set (name, value, …), as a continue finds them.</summary>
	private static string Edited(string save, params string[] edits)
	{
		string copy = HostRun.NewSaveFolder();
		foreach (string file in Directory.GetFiles(save)) File.Copy(file, Path.Combine(copy, Path.GetFileName(file)));
		string slot = Path.Combine(copy, "Slot1.save"), text = File.ReadAllText(slot);
		for (int i = 0; i < edits.Length; i += 2)
		{
			var key = new Regex("\n" + edits[i] + "\t[^\n]*");
			text = key.IsMatch(text) ? key.Replace(text, "\n" + edits[i] + "\t" + edits[i + 1]) : text + edits[i] + "\t" + edits[i + 1] + "\n";
		}
		File.WriteAllText(slot, text);
		return copy;
	}

	/// <summary>The slot after a continued run that ends in a quit.</summary>
	private static string SlotAfter(string save, string commands)
	{
		HostRun.Run(Continue + commands + Quit, save);
		return File.ReadAllText(Path.Combine(save, "Slot1.save")).Replace("\r", "");
	}

	private static string[] Shows(string output)
	{
		return output.Replace("\r", "").Split("> show").Skip(1).ToArray();
	}

	[Fact]
	public void BuildingTakesThePriceOnlyOnAFreePlateauCell()
	{
		// Cell 11 5 (a tap on 10 6) lies beyond the base's power.
		string[] shows = Shows(HostRun.Run(Intro + "show\nclick Build_spark\ncell 5 5\nwait 0.5\nshow\nclick ButtonBuildCancel\nwait 0.5\n" +
			"click Build_spark\ncell 10 6\nwait 0.5\nshow\nclick ButtonBuildCancel\nwait 0.5\n" +
			Build("spark", 5, 4) + Build("spark", 5, 4) + "show\n" + Build("rlauncher", 5, 6) + "show\n", null, "Map01Green"));
		// Prices: spark, rocket launcher, lightning, radar.
		Assert.Contains("[text] 300\n[text] 100\n[text] 150\n[text] 120\n[text] 200\n", shows[0]);
		// The road and an unpowered cell are no build place: only Cancel is offered.
		Assert.Contains("[text] Cancel", shows[1]);
		Assert.DoesNotContain("[text] Ok", shows[1]);
		Assert.DoesNotContain("[text] Ok", shows[2]);
		// The second spark on the same cell builds nothing.
		Assert.Contains("[text] 200\n[text] 100\n", shows[3]);
		Assert.Contains("[text] 50\n", shows[4]);
		Assert.Contains("[button] Build_spark Locked", shows[4]);
		Assert.Contains("[button] Build_rlauncher Locked", shows[4]);
	}

	[Fact]
	public void TowersShootTheWaveAndEachKillPays()
	{
		string output = HostRun.Run(Intro + Build("spark", 5, 4) + Build("spark", 5, 6) + Build("spark", 3, 4) + "show\ntap 735 75\nwait 20\nshow\n", null, "Map01Green");
		string[] shows = Shows(output);
		Assert.Contains("[text] 0\n[text] 100\n", shows[0]);
		// Three trikes at 4 to 6 each; none reached the base.
		Assert.Contains("[text] 14\n[text] 100\n", shows[1]);
		Assert.Contains("[text] 0\n[text] 20\n[text] Wave 1/4", shows[1]);
		Assert.Contains("achievement grp.TrikesKilled 0.6%", output);
	}

	[Fact]
	public void AKillDropsATechBoxAndATapOnItGivesItsTech()
	{
		// Of wave 1's three trikes killed, one drops a box; the tap on it shows its "{1" and the HUD's tech goes from 0 to 1.
		string[] shows = Shows(HostRun.Run(Intro + Build("spark", 5, 4) + Build("spark", 5, 6) + Build("spark", 3, 4) +
			"tap 735 75\nwait 8\nshow\nclick TechBox\nwait 0.5\nshow\n", null, "Map01Green"));
		Assert.Contains("[text] 0\n[text] 20\n", shows[0]);
		Assert.Contains("[text] {1\n", shows[1]);
		Assert.Contains("[text] 1\n[text] 20\n", shows[1]);
	}

	[Fact]
	public void TowerMenuOffersPromoteAndSellAndSellPaysBackOnce()
	{
		// The tower stands at 6 3; the menu's sell button is above it, its Ok to the left of that.
		string[] shows = Shows(HostRun.Run(Intro + Build("spark", 5, 4) + "cell 6 3\nwait 1\nshow\ntap 512 450\nwait 0.5\ntap 452 450\nwait 1\nshow\n" +
			"cell 6 3\nwait 1\nshow\n", null, "Map01Green"));
		Assert.Contains("[menu] MenuTower", shows[0]);
		Assert.Contains("[text] $50\n", shows[0]);
		Assert.Contains("[text] $80\n", shows[0]);
		Assert.Contains("[text] Spark\nLight kinetic gun.", shows[0]);
		// Sold at half the price; the build menu comes back with its prices.
		Assert.DoesNotContain("[menu] MenuTower", shows[1]);
		Assert.Contains("[text] 250\n[text] 100\n[text] 150\n", shows[1]);
		Assert.DoesNotContain("[menu] MenuTower", shows[2]);
		Assert.Contains("[text] 250\n", shows[2]);
	}

	[Fact]
	public void TappingAnEnemyMarksItAndTheCrosshairButtonClearsAll()
	{
		string[] shows = Shows(HostRun.Run(Intro + "tap 735 75\nwait 1\ncell 9 4\nwait 1\nshow\nclick ButtonCrosshairHud\nwait 1\nshow\n", null, "Map01Green"));
		Assert.DoesNotContain("[button] ButtonCrosshairHud Locked", shows[0]);
		Assert.Contains("[button] ButtonCrosshairHud Locked", shows[1]);
	}

	[Fact]
	public void PastThePriceLimitEachTowerOfAKindCostsMoreAndShortMoneyBuildsNothing()
	{
		// The two saved sparks count: the third is at the base price, the fourth and fifth are past the limit of three.
		string[] shows = Shows(HostRun.Run(Continue + Build("spark", 7, 4) + "show\n" + Build("spark", 7, 6) + "show\n" + Build("spark", 4, 4) + "show\n" +
			Build("spark", 4, 6) + "show\n", Edited(Saved(Sparks), "Money", "370")));
		Assert.Contains("[text] 270\n[text] 100\n", shows[0]);
		Assert.Contains("[text] 170\n[text] 110\n", shows[1]);
		Assert.Contains("[text] 60\n[text] 121\n", shows[2]);
		Assert.Contains("[button] Build_spark Locked", shows[2]);
		Assert.Contains("[text] 60\n[text] 121\n", shows[3]);
	}

	[Fact]
	public void PromoteTakesTheExperiencedTowerUpARankAndUpgradeMakesTheTopRankTier2()
	{
		// Saved: the spark at 6 3 has the 400 experience rank 2 needs; the one at 6 5 is at the top rank 3.
		string[] shows = Shows(HostRun.Run(Continue + "cell 6 3\nwait 1\ntap 512 290\nwait 1\ncell 6 3\nwait 1\nshow\ntap 900 600\nwait 1\n" +
			"cell 6 5\nwait 1\nshow\ntap 408 350\nwait 3\ncell 6 5\nwait 1\nshow\n",
			Edited(Saved(Sparks), "Money", "400", "Tech", "5", "map_unit_6_3_Experience", "400", "map_unit_6_5_Rank", "3")));
		// Rank 2 for $80: it sells for $90 and promotes on for $120.
		Assert.Contains("[text] 320\n[text] $90\n", shows[0]);
		Assert.Contains("[text] $120\n", shows[0]);
		// The two tier-2 kinds at $250 and 5 tech each; the first makes it a minigun.
		Assert.Contains("[text] $250\n[text] }5\n[text]  \n[text] $250\n[text] }5\n", shows[1]);
		Assert.Contains("[text] 70\n", shows[2]);
		Assert.Contains("[text] Minigun\nVery fast kinetic gun.", shows[2]);
		Assert.Contains("[text] 0\n[text] 20\n", shows[2]);
	}

	[Fact]
	public void ATopolsBigRocketLandsOnTheWaveAndItsKillPays()
	{
		// Saved: a rocket launcher at 6 3 at the top rank 3; its second upgrade makes it a topol for all the money and tech.
		string[] shows = Shows(HostRun.Run(Continue + "cell 6 3\nwait 1\ntap 592 370\nwait 3\nshow\ntap 735 75\nwait 8\nshow\n",
			Edited(Saved(Build("rlauncher", 5, 4)), "Money", "300", "Tech", "8", "map_unit_6_3_Rank", "3")));
		Assert.Contains("[text] 0\n[text] 100\n", shows[0]);
		Assert.Contains("[text] 5\n[text] 100\n", shows[1]);
	}

	[Fact]
	public void FrenzyRaisesTheTowersDamageForItsTime()
	{
		// FrenzyBase learnt: two sparks let two of wave 1's three trikes through, or none in a frenzy.
		string save = Edited(Saved(Sparks), "FrenzyBase", "1");
		string plain = HostRun.Run(Continue + "tap 735 75\nwait 12\nshow\n", Edited(save)).Replace("\r", "");
		Assert.Contains("[text] 0\n[text] 18\n", plain);
		string[] shows = Shows(HostRun.Run(Continue + "tap 735 75\nclick ButtonFrenzy\nwait 1\nshow\nwait 11\nshow\n", save));
		Assert.Contains("[button] ButtonFrenzy Locked", shows[0]);
		Assert.DoesNotContain("ButtonFrenzy", shows[1]);
		Assert.Contains("[text] 0\n[text] 20\n", shows[1]);
	}

	[Fact]
	public void SlowedUnitsTakeLongerAndArmourTakesKineticHitsBeforeHp()
	{
		// A lightning tower by the road slows wave 1's trikes (no kill): none has reached the base 7 s on, where one has without it.
		string slowed = Shows(HostRun.Run(Intro + Build("diz", 5, 4) + "tap 735 75\nwait 7\nshow\n", null, "Map01Green"))[0];
		Assert.Contains("[text] 180\n", slowed);
		Assert.Contains("[text] 0\n[text] 20\n", slowed);
		// Wave 4's diggers (hp 480, armour 48 at their rank): six spark shots wear the front one's armour, its hp stays whole.
		string slot = SlotAfter(Edited(Saved(Build("spark", 5, 4)), "CurrentWave", "3"), "tap 735 75\nwait 9\n");
		Assert.Contains("map_unit_6_3_Experience\t60\n", slot);
		Assert.Contains("map_unit_4_4_Name\tDigger\n", slot);
		Assert.Contains("map_unit_4_4_Hp\t480\n", slot);
		Assert.Contains("map_unit_4_4_Armor\t11.", slot);
	}

	[Fact]
	public void ARadarPowersAndLinksTheTowersItCovers()
	{
		// Saved: a spark at 6 3 and a radar at 7 5.
		string save = Saved(Build("spark", 5, 4) + Build("radar", 6, 6));
		// The spark alone lets all three trikes through; covered by the radar at rank 3 it kills one, and the radar adds $1.
		Assert.Contains("[text] 0\n[text] 17\n", HostRun.Run(Continue + "tap 735 75\nwait 12\nshow\n", Edited(save, "map_unit_7_5_Name", "")).Replace("\r", ""));
		Assert.Contains("[text] 5\n[text] 100\n", HostRun.Run(Continue + "tap 735 75\nwait 12\nshow\n", Edited(save, "map_unit_7_5_Rank", "3")).Replace("\r", ""));
		// Moved to 11 5, beyond the base's power, it never fires; a radar built at 10 5 powers it, and takes a share of its experience.
		string[] moved = { "map_unit_7_5_Name", "", "map_unit_6_3_Name", "", "Money", "200", "map_unit_11_5_Name", "Tower_spark", "map_unit_11_5_IsTurret", "True", "map_unit_11_5_Rank", "1" };
		Assert.Contains("map_unit_11_5_Experience\t0\n", SlotAfter(Edited(save, moved), "tap 735 75\nwait 6\n"));
		string powered = SlotAfter(Edited(save, moved), Build("radar", 9, 6) + "tap 735 75\nwait 6\n");
		Assert.Contains("map_unit_11_5_Experience\t40\n", powered);
		Assert.Contains("map_unit_10_5_Experience\t10\n", powered);
	}

	[Fact]
	public void ARocketFromALauncherFarFromTheMapsCornerHitsItsTarget()
	{
		// A rocket launcher at 10 3: its first two rockets take the front trike, at 6 4 3 s on, to under 2 hp.
		string slot = File.ReadAllText(Path.Combine(Saved(Build("rlauncher", 9, 4) + "tap 735 75\nwait 3\n"), "Slot1.save")).Replace("\r", "");
		Assert.Contains("map_unit_6_4_Hp\t1.86", slot);
	}

	[Fact]
	public void APromotedTowersWiderRangeJoinsTheCombo()
	{
		// Saved: a spark at 6 3, restored at rank 3, whose range then reaches 9 4, and a lightning tower at 9 5 covering it;
		// with Combothree learnt the front trike at 9 4 takes the lightning's hit and the combo bonus of the two kinds.
		string slot = SlotAfter(Edited(Saved(Build("spark", 5, 4) + Build("diz", 8, 6)), "Combothree", "3", "map_unit_6_3_Rank", "3"), "tap 735 75\nwait 3\n");
		Assert.Contains("map_unit_9_4_Hp\t53.99", slot);
	}

	[Fact]
	public void TowersTakeTheCrosshairMarkedEnemyFirst()
	{
		// Wave 1's trikes come three cells apart; the spark at 6 3 shoots the one nearest the base unless the one behind is marked.
		string marks = Intro + Build("spark", 5, 4) + "tap 735 75\nwait 2\n{0}wait 2.5\n" + Quit;
		string plain = HostRun.NewSaveFolder(), marked = HostRun.NewSaveFolder();
		HostRun.Run(string.Format(marks, ""), plain, "Map01Green");
		HostRun.Run(string.Format(marks, "cell 11 4\n"), marked, "Map01Green");
		Assert.Contains("map_unit_6_4_Hp\t60\n", File.ReadAllText(Path.Combine(plain, "Slot1.save")).Replace("\r", ""));
		Assert.Matches("map_unit_6_4_Hp\t[1-5]\\d\\.", File.ReadAllText(Path.Combine(marked, "Slot1.save")));
	}
}
