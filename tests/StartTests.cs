using Xunit;

public class StartTests
{
	[Fact]
	public void TheStartShowsTheSplashCreditsThenTheTitle()
	{
		using Game game = new Game().Load();
		Assert.IsType<SplashPage>(game.page);
		game.Until(() => game.Shows("designed and programmed by"), 2f, "the credits");
		game.Until(() => game.page is TitlePage, 8f, "the title page");
		game.Until(() => game.Shows("start") && game.Shows("guide") && game.Shows("scores"), 2f, "the title menu");
	}
}
