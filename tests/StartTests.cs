using Xunit;

public class StartTests
{
	[Fact]
	public void HostRunsMainMenuFramesAndAnswersShow()
	{
		string output = HostRun.Run("wait 1\nshow\n");
		Assert.Contains("> show", output);
	}
}
