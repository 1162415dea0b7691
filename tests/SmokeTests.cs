using Xunit;

public class SmokeTests
{
	[Fact]
	public void SplashOpensTheMainMenu()
	{
		using (Run run = new Run("wait 6"))
			Assert.Contains("scene loaded: MainMenu", run.Output);
	}
}
