/*
 * Start tests follow the scene from the splash page to the title. They check the title menu's
 * cycling and pulse, the ticker fed from the board server, and a refused purchase.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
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

	[Fact]
	public void TheStickMovesTheTitleSelectionRoundAndOnlyTheSelectedLabelPulses()
	{
		using Game game = new Game().Load();
		game.ToTitle();
		TitlePage title = (TitlePage)game.page;
		string[] expected = { "Tutorial", "Scores", "Start" };
		foreach (string menu in expected)
		{
			// Each push down steps the selection, and three pushes cycle the three entries back to
			// Start.
			game.Stick("Vertical", -1f);
			Assert.Equal(menu, Game.Get<object>(title, "_menu").ToString());
		}
		game.Stick("Vertical", 1f);
		Assert.Equal("Scores", Game.Get<object>(title, "_menu").ToString());
		game.Seconds(0.5f);
		// Only one tween carries the id looked up, and its target is the selected Scores label, so
		// no other label pulses.
		List<AbstractTween> pulses = Go.tweensWithId(55);
		Assert.Single(pulses);
		Assert.Same(Game.Get<FButton>(title, "_highScoreButton").label, ((Tween)pulses[0]).target);

		game.Tap(KeyCode.JoystickButton0);
		game.Until(() => game.page is ScoresPage, 3f, "the scores page");
	}

	[Fact]
	public void TheTitleTickerScrollsTheBoardsEntries()
	{
		using Game game = new Game();
		game.AddScore("alice", 500);
		game.AddScore("bob", 900);
		game.Load().ToTitle();
		FLabel ticker = Game.Get<FLabel>(game.page, "_highScoreTicker");
		game.Until(() => ticker.text.Length > 0, 5f, "the ticker's text");
		// Entries come highest first, each as rank, name and score, separated by runs of spaces.
		Assert.StartsWith("1. bob - 900         2. alice - 500", ticker.text);
		float x = ticker.x;
		game.Seconds(3f);
		Assert.True(ticker.x < x);
	}

	[Fact]
	public void ThePurchaseIsRefusedAndTheTrialStaysLocked()
	{
		using Game game = new Game().Load();
		game.ToTitle();
		game.Seconds(1f);
		game.Tap(KeyCode.JoystickButton2);
		game.Seconds(3f);
		// The refusal shows only in the log output, and the game stays locked.
		Assert.Contains("PURCHASE", game.log.ToString());
		Assert.False(game.main.FullGame());
		Assert.True(game.Shows("Locked"));
	}
}
