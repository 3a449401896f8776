/*
 * Each run test plays real frames. StartRun waits for the formation to drop in, then the ship is
 * moved, fired and hurt through stick, button and touch input, or through bonuses created by
 * private calls. Results are read from private lists and labels. ClearEnemies and ClearLevel
 * remove or shoot enemies directly to reach later states quickly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests
{
	[Fact]
	public void ARunDropsTheFormationInAndTheShipMovesFiresAndScores()
	{
		using Game game = new Game().Load();
		InGamePage run = game.StartRun();
		Assert.Equal(58, game.Enemies().Count);
		// With the origin at the centre, halfHeight is the top edge, so each enemy has dropped
		// below it.
		Assert.All(game.Enemies(), e => Assert.True(e.y < Futile.screen.halfHeight));

		float x = game.Ship().x;
		Input.Push("Horizontal", 1f, 30);
		// Thirty frames of full stick, plus one more frame, must move the ship between 150 and 250
		// units.
		game.Step(31);
		Assert.InRange(game.Ship().x - x, 150f, 250f);

		game.Tap(KeyCode.JoystickButton0);
		Assert.Single(Game.Get<List<GSpriteWeaponGameObject>>(run, "_weapons"), w => w is Bullet);
		// Whenever no shot is in flight the condition taps fire again, so shots keep going until a
		// kill raises the score.
		game.Until(() =>
		{
			if (Game.Get<List<GSpriteWeaponGameObject>>(run, "_weapons").Count == 0)
			{
				Input.Tap(KeyCode.JoystickButton0);
			}
			return game.main.score > 0;
		}, 20f, "a kill");
		Assert.Equal(((int)Math.Round(game.main.shotsHit / game.main.shotsFired * 100)).ToString(), Game.Get<FLabel>(run, "_shotAccuracy").text);
	}

	[Fact]
	public void EnterFires()
	{
		using Game game = new Game().Load();
		InGamePage run = game.StartRun();
		game.Tap(KeyCode.Return);
		Assert.Single(Game.Get<List<GSpriteWeaponGameObject>>(run, "_weapons"));
	}

	[Fact]
	public void TouchesDragTheShipFireAndPressTheTitleButtons()
	{
		using Game game = new Game().Load();
		game.ToTitle();
		game.Touch(0f, 0f, TouchPhase.Began);
		game.Touch(0f, 0f, TouchPhase.Ended);
		game.Until(() => game.page is InGamePage, 3f, "the fade to the run");

		game.Until(() => Game.Get<bool>(game.run, "_ready"), 8f, "the run");
		float x = game.Ship().x;
		game.Touch(-300f, -200f, TouchPhase.Began);
		game.Touch(-260f, -200f, TouchPhase.Moved);
		// A 40-unit drag, from -300 to -260, must move the ship by 50.
		Assert.Equal(x + 50f, game.Ship().x, 0.01f);

		// The touch at x 300 is tried only once _disableFire is false.
		game.Until(() => !Game.Get<bool>(game.run, "_disableFire"), 8f, "fire to be allowed");
		game.Touch(300f, -200f, TouchPhase.Began);
		Assert.NotEmpty(Game.Get<List<GSpriteWeaponGameObject>>(game.run, "_weapons"));
	}
}

public class BonusAndLevelTests
{
	[Fact]
	public void CoinsLivesAndLaserBonusesPayOut()
	{
		using Game game = new Game().Load();
		InGamePage run = game.StartRun();
		game.ClearEnemies(0);
		List<GSpriteBonusGameObject> bonuses = Game.Get<List<GSpriteBonusGameObject>>(run, "_bonuses");
		List<ScoreCoinBonusParticle> particles = Game.Get<List<ScoreCoinBonusParticle>>(run, "_scoreCoinBonusParticle");

		Game.Call(run, "CreateScoreCoinBonus");
		ScoreCoinBonus coin = (ScoreCoinBonus)bonuses[^1];
		// In the middle, no piece can fly out of the ship's reach.
		coin.x = 0f;
		game.Until(() => { game.SteerTo(() => coin.x); return coin.y < 0f; }, 10f, "the coin to come down");
		game.Tap(KeyCode.JoystickButton0);
		game.Until(() => particles.Count > 0, 1f, "the coin to be shot");
		Assert.Equal(5, particles.Count);
		ScoreCoinBonusParticle particle = particles[0];
		int score = game.main.score;
		// The condition steers under the first piece each frame until that piece leaves the list.
		game.Until(() => { game.SteerTo(() => particle.x); return !particles.Contains(particle); }, 5f, "a piece to be caught");
		// Pieces caught together each add the same value.
		int gained = game.main.score - score;
		Assert.True(gained >= particle._scoreBonus && gained % particle._scoreBonus == 0);

		game.HitShip();
		// The run starts with five lives, so one hit leaves 4, and the life bonus brings the count
		// back to 5.
		Assert.Equal(4, game.Lives());
		Game.Call(run, "CreateLifeBonus");
		GSpriteBonusGameObject life = bonuses[^1];
		game.Until(() => { game.SteerTo(() => life.x); return !bonuses.Contains(life); }, 12f, "the life bonus to be caught");
		Assert.Equal(5, game.Lives());

		Game.Call(run, "CreateCyanLaserBonus");
		GSpriteBonusGameObject laser = bonuses[^1];
		game.Until(() => { game.SteerTo(() => laser.x); return !bonuses.Contains(laser); }, 12f, "the laser bonus to be caught");
		game.Seconds(0.5f);
		// Catching the laser gives 3 shots; JoystickButton4 switches to it, and each laser fired
		// uses one.
		Assert.Equal(3, Game.Get<int>(run, "_specialWeaponCount"));
		game.Tap(KeyCode.JoystickButton4);
		Assert.Equal(WeaponType.CyanLaser, game.main.weaponType);
		game.Tap(KeyCode.JoystickButton0);
		Assert.Single(Game.Get<List<GSpriteWeaponGameObject>>(run, "_weapons"), w => w is CyanLaser);
		Assert.Equal(2, Game.Get<int>(run, "_specialWeaponCount"));
	}

	[Fact]
	public void HitsCostLivesAndTheLastOneEndsTheRunOnTheGameOverPage()
	{
		using Game game = new Game().Load();
		game.StartRun();
		game.Tap(KeyCode.JoystickButton0);
		// A shot placed on the last enemy makes the score positive before the formation is
		// cleared.
		game.Shoot(game.Enemies()[^1]);
		game.ClearEnemies(0);
		int score = game.main.score;
		Assert.True(score > 0);
		for (int lives = 4; lives >= 0; lives--)
		{
			game.HitShip();
			Assert.Equal(lives, game.Lives());
			game.Seconds(0.5f);
		}
		game.Until(() => game.page is GameOverPage, 5f, "the game over page");
		game.Seconds(3f);
		Assert.True(game.Shows("GAME OVER"));
		Assert.Equal("1", Game.Get<FLabel>(game.page, "_level").text);
		// The format #,##0 shows the score with group separators, and the same value is saved as
		// the high score.
		Assert.Equal(score.ToString("#,##0"), Game.Get<FLabel>(game.page, "_newScore").text);
		Assert.Equal(score, PlayerPrefs.GetInt("highscore"));

		game.Until(() => Game.Get<bool>(game.page, "_menuEnabled"), 5f, "the game over page's menu");
		game.Stick("Vertical", -1f);
		Assert.Equal("Main", Game.Get<object>(game.page, "_menu").ToString());
		game.Tap(KeyCode.JoystickButton0);
		game.Until(() => game.page is TitlePage, 3f, "the title page");
	}

	[Fact]
	public void ClearingALevelStartsTheNextAndTheTrialEndsAtLevelThree()
	{
		using Game game = new Game().Load();
		game.StartRun();
		for (int level = 1; level <= 2; level++)
		{
			game.ClearLevel();
			// Each clear raises the level at once, before the next formation has dropped in.
			Assert.Equal(level, game.main.level);
			game.Until(() => game.Enemies().Count == 58 && game.Enemies().TrueForAll(e => e.active), 6f, "the next formation");
		}
		// The third clear, to level 3, ends a trial run on the game over page instead of bringing
		// a new formation.
		game.ClearLevel();
		Assert.Equal(3, game.main.level);
		game.Until(() => game.page is GameOverPage && Game.Get<bool>(game.page, "_menuEnabled"), 10f, "the game over page's menu");
		game.Press(Game.Get<FButton>(game.page, "_mainMenuButton"));
		game.ToTitle();
	}
}
