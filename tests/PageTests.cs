/*
 * Each page and full-game test builds its own Game in a using block. It seeds the leaderboard
 * server and PlayerPrefs before Load, so the scene reads them at start. It then feeds stick,
 * button and touch input and polls with Until for pages, labels and private fields. FullGameTests
 * pass a purchase receipt, so FullGame reports true.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PageTests
{
	[Fact]
	public void TheScoresPageListsTheBoardHighToLowAndHighlightsTheSavedName()
	{
		using Game game = new Game();
		// The scores go in before Load, so the board already holds them when the scores page asks
		// for them.
		game.AddScore("alice", 500);
		game.AddScore("bob", 900);
		game.AddScore("carol", 700);
		PlayerPrefs.SetString("lbn", "alice");
		game.Load().ToTitle();
		// One push up from the first selection lands on Scores, the reverse of the downward cycle
		// that StartTests checks.
		game.Stick("Vertical", 1f);
		game.Tap(KeyCode.JoystickButton0);
		game.Until(() => game.page is ScoresPage, 3f, "the scores page");
		game.Until(() => game.Shows("3. alice"), 10f, "the rows");
		List<FLabel> rows = game.OnStage<FLabel>().Where(l => l.text.Contains(". ")).ToList();
		// The filter takes every label containing ". ", and the sorted texts must be exactly these
		// four. So two labels read "3. alice", and any other such label on stage would break the
		// equality.
		Assert.Equal(new[] { "1. bob", "2. carol", "3. alice", "3. alice" }, rows.Select(l => l.text).OrderBy(t => t).ToArray());
		// Every label with the saved name takes pinkTripper, while bob's row takes yellow.
		Assert.All(rows.Where(l => l.text == "3. alice"), l => Assert.Equal((Color)game.main.pinkTripper, l.color));
		Assert.Equal((Color)game.main.yellow, rows.Single(l => l.text == "1. bob").color);
	}

	[Fact]
	public void TheScoresPageAsksToCheckTheConnectionForAnEmptyBoard()
	{
		using Game game = new Game().Load();
		game.ToTitle();
		game.Stick("Vertical", 1f);
		game.Tap(KeyCode.JoystickButton0);
		game.Until(() => game.Shows("Check your connection..."), 10f, "the message");
	}

	[Fact]
	public void TouchedMenuButtonsOpenThePageTheyNameAndTheFadeTakesNoMoreInput()
	{
		using Game game = new Game().Load();
		game.ToTitle();
		game.Press(Game.Get<FButton>(game.page, "_highScoreButton"));
		game.Until(() => game.page is ScoresPage, 3f, "the scores page");
		// The scores page names this field _menuEnable, while the stats and game over pages use
		// _menuEnabled; Get throws MissingFieldException on the wrong spelling.
		game.Until(() => Game.Get<bool>(game.page, "_menuEnable"), 10f, "the scores page's menu");
		game.Press(Game.Get<FButton>(game.page, "_mainMenuButton"));
		// This tap lands during the fade to the title, and the title must still be showing two
		// seconds later.
		game.Tap(KeyCode.JoystickButton0);
		game.ToTitle();
		game.Seconds(2f);
		Assert.True(game.Shows("start"));

		game.Press(Game.Get<FButton>(game.page, "_controlsButton"));
		game.Until(() => game.page is InGamePage, 3f, "the guide");
		game.Until(() => game.OnStage<TutorialWindow>().Any(), 8f, "the guide's window");
	}

	[Fact]
	public void TheGuideShowsItsWindowAndAStartsTheRunAtLevelZero()
	{
		using Game game = new Game().Load();
		game.ToTitle();
		game.Stick("Vertical", -1f);
		game.Tap(KeyCode.JoystickButton0);
		game.Until(() => game.page is InGamePage, 3f, "the guide");
		game.Until(() => game.OnStage<TutorialWindow>().Any(), 8f, "the guide's window");
		Assert.True(game.Shows("A - close the guide and play"));
		game.Tap(KeyCode.JoystickButton1);
		game.Until(() => !game.OnStage<TutorialWindow>().Any(), 1f, "the window to close");
		game.Until(() => game.Enemies().Count == 58, 5f, "the formation");
		Assert.Equal(0, game.main.level);
		Assert.Equal(1, PlayerPrefs.GetInt("tutorial"));
	}
}

public class FullGameTests
{
	[Fact]
	public void TheFullGameHasABossThenTheStatsPageThenPostsTheBestScore()
	{
		using Game game = new Game("galaxoid_full_game");
		PlayerPrefs.SetString("lbn", "dave");
		game.Load();
		Assert.True(game.main.FullGame());
		InGamePage run = game.StartRun();
		// Each ClearLevel shoots the last enemy left and raises the level. The loop waits for the
		// next formation to be fully active before clearing again, and it ends on level 9's lone
		// boss.
		while (game.main.level < 9)
		{
			game.ClearLevel();
			game.Until(() => game.Enemies().Count > 0 && game.Enemies().TrueForAll(e => e.active), 6f, "the next formation");
		}
		GSpriteEnemyGameObject boss = Assert.IsType<EnemyOneBoss>(Assert.Single(game.Enemies()));
		game.Until(() => game.Shows("XENOMORPH") && Game.Get<FLabel>(run, "_bossLabel").container != null, 5f, "the boss's HUD");
		FLabel timer = Game.Get<FLabel>(run, "_bossTime");
		string time = timer.text;
		game.Seconds(1.5f);
		// After 1.5 seconds the clock must read between 01:00 and 01:29 and differ from before, so
		// it is ticking.
		Assert.Matches("^01:[0-2][0-9]$", timer.text);
		Assert.NotEqual(time, timer.text);

		// With killHits one short of killCount, the next shot kills the boss, and the level
		// reaches 10 within that single stepped frame.
		boss.killHits = boss.killCount - 1;
		game.Shoot(boss);
		Assert.Equal(10, game.main.level);
		game.Until(() => game.page is StatsPage, 8f, "the stats page");
		game.Until(() => Game.Get<bool>(game.page, "_menuEnabled"), 10f, "the stats page's menu");
		game.Tap(KeyCode.JoystickButton0);
		game.Until(() => game.page is InGamePage && game.Enemies().Count == 58, 12f, "the next level");
		Assert.Equal(10, game.main.level);
		Assert.All(game.Enemies(), e => Assert.IsType<EnemyTwo>(e));

		game.Until(() => Game.Get<bool>(game.run, "_ready"), 5f, "the run");
		for (int i = 0; i < 5; i++)
		{
			game.HitShip();
			game.Seconds(0.5f);
		}
		game.Until(() => game.page is GameOverPage && Game.Get<bool>(game.page, "_menuEnabled"), 15f, "the game over page's menu");
		// The board's pipe text lists name|score|... lines, and it must start with the saved name
		// followed by the high score saved in PlayerPrefs.
		WWW board = new WWW(game.board.url + "code/pipe");
		game.Until(() => board.isDone, 5f, "the board");
		Assert.StartsWith("dave|" + PlayerPrefs.GetInt("highscore") + "|", board.text);
	}

	[Fact]
	public void WithoutALeaderboardNameTheMenusStillOpenAndTouchedButtonsGoWhereTheySay()
	{
		using Game game = new Game("galaxoid_full_game").Load();
		game.ToTitle();
		game.Stick("Vertical", 1f);
		game.Tap(KeyCode.JoystickButton0);
		game.Until(() => game.page is ScoresPage && Game.Get<bool>(game.page, "_menuEnable"), 10f, "the scores page's menu");
		game.Tap(KeyCode.JoystickButton0);
		game.ToTitle();

		game.main.GoToPage(GPageType.StatsPage);
		game.Until(() => Game.Get<bool>(game.page, "_menuEnabled"), 10f, "the stats page's menu");
		game.Stick("Vertical", -1f);
		// The touched continue button decides the page, whatever the stick selected.
		game.Press(Game.Get<FButton>(game.page, "_continueButton"));
		game.Until(() => game.page is InGamePage && Game.Get<bool>(game.run, "_ready"), 8f, "the run");

		for (int i = 0; i < 5; i++)
		{
			game.HitShip();
			game.Seconds(0.5f);
		}
		game.Until(() => game.page is GameOverPage && Game.Get<bool>(game.page, "_menuEnabled"), 15f, "the game over page's menu");
	}
}
