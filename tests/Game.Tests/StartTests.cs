using Xunit;
using static Runs;

public class StartTests
{
	[Fact]
	public void BootShowsTheSplashThenTheFrontend()
	{
		GameRun run = new GameRun().Do("wait 1");
		Assert.Equal(ScreenManager.ScreenType.Splash, GameRun.CurrentScreen);

		run.Do("wait 6");
		Assert.Equal(ScreenManager.ScreenType.Frontend, GameRun.CurrentScreen);
	}

	[Fact]
	public void ClickSkipsTheSplashOnlyAfterTwoSeconds()
	{
		GameRun run = new GameRun().Do("wait 1\nclick SplashRoot\nwait 0.5");
		Assert.Equal(ScreenManager.ScreenType.Splash, GameRun.CurrentScreen);

		run.Do("wait 1.5\nclick SplashRoot\nwait 0.2");
		Assert.Equal(ScreenManager.ScreenType.Frontend, GameRun.CurrentScreen);
	}

	[Fact]
	public void WithoutAProfileTheFrontendOpensProfileSelect()
	{
		GameRun run = new GameRun().Do("wait 6");
		Assert.Contains("control FrontendRoot/ProfileSelectDialog/ProfileButton1", run.Show());
	}

	[Fact]
	public void WithAProfileTheTitleShowsItsName()
	{
		GameRun run = AtTitle();
		Assert.Contains("text FrontendRoot/TitleScreen/CurrentProfilePlayerName: Ann", run.Show());
		Assert.DoesNotContain("ProfileSelectDialog/ProfileButton1", run.Show());
	}
}
