using Xunit;

public class MainMenuTests
{
	[Fact]
	public void GameOpensOnMainMenuWithItsButtonCaptions()
	{
		string output = HostRun.Run("wait 2\nshow\n");
		Assert.Contains("[menu] MenuMain", output);
		Assert.Contains("[text] Play", output);
		Assert.Contains("[text] Options", output);
		Assert.Contains("[text] Credits", output);
	}

	[Fact]
	public void SoundLevelsFollowTheirLampsAndStayAfterRestart()
	{
		string save = HostRun.NewSaveFolder();
		const string openSound = "wait 3\nalert 2\nclick ButtonOptions\nwait 4\nclick ButtonSounds\nwait 4\n";
		string before = HostRun.Run(openSound + "show\n", save);
		Assert.Contains("[button] ButtonLampFX Down at 267 464", before);
		HostRun.Run(openSound + "tap 357 464\ntap 117 344\n", save);
		string after = HostRun.Run(openSound + "show\n", save);
		Assert.Contains("[button] ButtonLampFX Down at 357 464", after);
		Assert.Contains("[button] ButtonLampMuteMusic Down at 117 344", after);
		Assert.DoesNotContain("at 267 464", after);
	}

	[Fact]
	public void ChosenLanguageReloadsMainMenuAndStaysAfterRestart()
	{
		string save = HostRun.NewSaveFolder();
		string output = HostRun.Run("wait 3\nalert 2\nclick ButtonOptions\nwait 4\nclick ButtonLanguage\nwait 4\nclick ButtonRussian\nwait 3\nshow\n", save);
		Assert.Contains("[text] Играть", output.Substring(output.LastIndexOf("> show")));
		Assert.Contains("[text] Играть", HostRun.Run("wait 2\nshow\n", save));
	}

	[Fact]
	public void OptionsClosedReopenedAndClosedAgainWithinTheHandsFadeOpenAfresh()
	{
		// A run fails on a script exception: the second close's fade ends after the first close's.
		string output = HostRun.Run("wait 3\nalert 2\nkey Menu\nwait 3\nkey Escape\nwait 0.2\nkey Menu\nwait 0.2\nkey Escape\nwait 2\nkey Menu\nwait 4\nshow\n");
		Assert.Contains("[menu] OptionsMain\n[text] Sound", output.Substring(output.LastIndexOf("> show")).Replace("\r", ""));
	}

	[Fact]
	public void CreditsReturnToMainMenuAndEscapeQuits()
	{
		// Credits is opened as the promotion hand's show time ends.
		string output = HostRun.Run("wait 3\nalert 2\nwait 4\nclick ButtonCredits\nwait 3\nshow\nclick ButtonCreditsBack\nwait 3\nshow\nkey Escape\nwait 1\nshow\n");
		string credits = output.Substring(output.IndexOf("> show"), output.IndexOf("> click ButtonCreditsBack") - output.IndexOf("> show"));
		Assert.Contains("[menu] MenuCredits", credits);
		Assert.DoesNotContain("[menu] MenuMain", credits);
		Assert.Contains("[menu] MenuMain", output.Substring(output.IndexOf("> click ButtonCreditsBack")));
		Assert.EndsWith("[quit]\n", output.Replace("\r", ""));
	}
}
