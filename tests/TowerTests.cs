using System.Linq;
using Xunit;

public class TowerTests
{
	// The intro ends on a tap; the build menu's items then sit at the bottom. A tower is put one cell
	// ahead of the finger along the camera's yaw: a tap on cell X Z builds at X+1 Z-1.
	private const string Intro = "wait 2\ntap 100 100\nwait 1\n";

	private static string Build(string item, int x, int z)
	{
		return string.Format("click Build_{0}\ncell {1} {2}\nwait 0.5\nclick ButtonBuildOk\nwait 2\n", item, x, z);
	}

	private static string[] Shows(string output)
	{
		return output.Replace("\r", "").Split("> show").Skip(1).ToArray();
	}

	[Fact]
	public void BuildingTakesThePriceOnlyOnAFreePlateauCell()
	{
		string[] shows = Shows(HostRun.Run(Intro + "show\nclick Build_spark\ncell 5 5\nwait 0.5\nshow\nclick ButtonBuildCancel\nwait 0.5\n" +
			Build("spark", 5, 4) + Build("spark", 5, 4) + "show\n" + Build("rlauncher", 5, 6) + "show\n", null, "Map01Green"));
		// Prices: spark, rocket launcher, lightning, radar.
		Assert.Contains("[text] 300\n[text] 100\n[text] 150\n[text] 120\n[text] 200\n", shows[0]);
		// The road is no build place: only Cancel is offered.
		Assert.Contains("[text] Cancel", shows[1]);
		Assert.DoesNotContain("[text] Ok", shows[1]);
		// The second spark on the same cell builds nothing.
		Assert.Contains("[text] 200\n[text] 100\n", shows[2]);
		Assert.Contains("[text] 50\n", shows[3]);
		Assert.Contains("[button] Build_spark Locked", shows[3]);
		Assert.Contains("[button] Build_rlauncher Locked", shows[3]);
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
	public void RadarPowersTheCellsAroundItForBuilding()
	{
		// Cell 11 5 lies beyond the base's power; a radar at 10 5 powers it.
		string[] shows = Shows(HostRun.Run(Intro + "click Build_spark\ncell 10 6\nwait 0.5\nshow\nclick ButtonBuildCancel\nwait 0.5\n" +
			Build("radar", 9, 6) + "click Build_spark\ncell 10 6\nwait 0.5\nshow\nclick ButtonBuildOk\nwait 2\nshow\n", null, "Map01Green"));
		Assert.DoesNotContain("[text] Ok", shows[0]);
		Assert.Contains("[text] Ok", shows[1]);
		Assert.Contains("[text] 0\n[text] 100\n", shows[2]);
	}

	[Fact]
	public void TappingAnEnemyMarksItAndTheCrosshairButtonClearsAll()
	{
		string[] shows = Shows(HostRun.Run(Intro + "tap 735 75\nwait 1\ncell 9 4\nwait 1\nshow\nclick ButtonCrosshairHud\nwait 1\nshow\n", null, "Map01Green"));
		Assert.DoesNotContain("[button] ButtonCrosshairHud Locked", shows[0]);
		Assert.Contains("[button] ButtonCrosshairHud Locked", shows[1]);
	}
}
