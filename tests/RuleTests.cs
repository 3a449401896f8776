/*
 * Each rule test checks one rule. Some load the scene and call private members through Game.Call
 * and Game.Get, after setting fields such as accuracy, level or pattern cells by hand. Others call
 * helpers such as the Bezier point, pattern loader, pipe parser and time format with no scene at
 * all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests
{
	[Fact]
	public void TheGameIsUnpaidByDefaultAndFullOnlyWhileTheStoreHasAReceipt()
	{
		// Receipts come with the constructor and are removed on Dispose, and each Game has its own
		// prefs file, so the third game is a trial again.
		using (Game trial = new Game().Load())
		{
			Assert.False(trial.main.FullGame());
		}
		using (Game bought = new Game("galaxoid_full_game_discount").Load())
		{
			Assert.True(bought.main.FullGame());
		}
		using (Game again = new Game().Load())
		{
			Assert.False(again.main.FullGame());
		}
	}

	[Fact]
	public void AKillScoresByAccuracyAndAStreakWithoutAHitMultipliesIt()
	{
		using Game game = new Game().Load();
		InGamePage run = game.StartRun();
		game.ClearEnemies(0);
		EnemyOne enemy = new EnemyOne { maxScoreGroup = 200, groupedMovement = true };
		game.main.shotAccuracy = 45f;
		int score = game.main.score;
		Game.Call(run, "EnemyScoreCalc", enemy);
		Assert.Equal(score + 101, game.main.score);

		// Call finds only methods, so the streak is set through the property's setter. Nine kills
		// without a hit raise the same kill from 101 to 110.
		Game.Call(run, "set_EnemiesKilledBeforeHit", 9);
		score = game.main.score;
		Game.Call(run, "EnemyScoreCalc", enemy);
		Assert.Equal(score + 110, game.main.score);
		game.Seconds(0.5f);
		Assert.True(game.Shows("1.1x"));

		game.HitShip();
		Assert.Equal(0, Game.Get<int>(run, "enemiesKilledBeforeHit"));
		Assert.False(game.Shows("1.1x"));
	}

	[Fact]
	public void ColumnsBreakOutInwardOnceTheColumnsOutsideThemAreEmpty()
	{
		using Game game = new Game().Load();
		InGamePage run = game.StartRun();
		int[] cells = Game.Get<int[]>(run, "_enemyPatternBreakout");
		Dictionary<int, GSpriteEnemyGameObject> slots = Game.Get<Dictionary<int, GSpriteEnemyGameObject>>(run, "_enemyDict");
		// Keys and cells are row * 11 + column, so key % 11 is the column; a column counts only
		// when all of its enemies have broken out.
		Func<int, bool> brokeOut = column => slots.Where(s => s.Key % 11 == column).All(s => s.Value.breakoutOfGroup);

		foreach (int cell in new[] { 12, 23, 34, 45, 56 })
		{
			// These cells are column 1, rows 1 to 5, while column 0 is still untouched.
			cells[cell] = 100;
		}
		Game.Call(run, "CheckBreakoutChance");
		Assert.False(brokeOut(2));

		foreach (int cell in new[] { 22, 33, 44, 55 })
		{
			// These cells are column 0. With both left columns written, columns 1 and 2 break out,
			// while column 3 and the right side's column 9 stay.
			cells[cell] = 100;
		}
		Game.Call(run, "CheckBreakoutChance");
		Assert.True(brokeOut(1));
		Assert.True(brokeOut(2));
		Assert.False(brokeOut(3));
		Assert.False(brokeOut(9));

		foreach (int cell in new[] { 32, 43, 54, 65 })
		{
			// These cells are column 10, the right edge, after which column 9 breaks out.
			cells[cell] = 100;
		}
		Game.Call(run, "CheckBreakoutChance");
		Assert.True(brokeOut(9));
	}

	[Fact]
	public void TheFireRollNarrowsWithTheLevelAndTheEnemyType()
	{
		using Game game = new Game().Load();
		game.ToTitle();
		Assert.Equal(400, Bound(game, 5, new EnemyFive()));
		Assert.Equal(300, Bound(game, 25, new EnemyOne()));
		Assert.Equal(250, Bound(game, 25, new EnemyTwo()));
		Assert.Equal(75, Bound(game, 45, new EnemyFive()));
		Assert.Equal(150, Bound(game, 55, new EnemyThree()));
		Assert.Equal(50, Bound(game, 5, new EnemyFiveBoss { boss = true }));
	}

	/// <summary>The smallest round bound above every roll of many.</summary>
	private static int Bound(Game game, int level, GSpriteEnemyGameObject enemy)
	{
		game.main.level = level;
		int highest = Enumerable.Range(0, 4000).Max(i => GSpriteEnemyGameObject.GetFireRan(enemy));
		// Rounds up to the next multiple of 25 above the highest roll: 399 gives 16 * 25 = 400,
		// but 400 gives 425. So the result rests on 4000 random rolls reaching the top band.
		return (highest / 25 + 1) * 25;
	}

	[Fact]
	public void TheBezierPathStartsAtItsFirstPointAndEndsAtItsLast()
	{
		Vector2 start = new Vector2(-300f, 200f);
		Vector2 end = new Vector2(250f, -360f);
		Vector2 atStart = EnemyMovementCalculation.GetPoint(0f, start, new Vector2(0f, 500f), new Vector2(100f, -100f), end);
		Vector2 atEnd = EnemyMovementCalculation.GetPoint(1f, start, new Vector2(0f, 500f), new Vector2(100f, -100f), end);
		Assert.Equal(start.x, atStart.x, 0.001f);
		Assert.Equal(start.y, atStart.y, 0.001f);
		Assert.Equal(end.x, atEnd.x, 0.001f);
		Assert.Equal(end.y, atEnd.y, 0.001f);
	}

	[Fact]
	public void NormalLevelsFillTheFormationWithTheirTensTypeAndBossLevelsHoldOneBoss()
	{
		PatternLoader loader = new PatternLoader();
		int[,] level = loader.GetPattern(25);
		Assert.Equal(11, loader.GetPatternWidth(25));
		List<int> filled = new List<int>();
		for (int i = 0; i < level.Length; i++)
		{
			int value = level[i / 11, i % 11];
			Assert.Contains(value, new[] { 0, 3 });
			if (value != 0)
			{
				filled.Add(i);
			}
		}
		// In row-major order the filled cells are 3 to 7 in row 0, 12 to 20 in row 1, then all of
		// 22 to 65, four full rows.
		Assert.Equal(Enumerable.Range(3, 5).Concat(Enumerable.Range(12, 9)).Concat(Enumerable.Range(22, 44)), filled);
		Assert.Equal(1, loader.GetPattern(0)[5, 10]);
		Assert.Equal(5, loader.GetPattern(50)[5, 10]);
		// Levels 19 and 49 are single cells holding 2 and 5.
		Assert.Equal(new int[,] { { 2 } }, loader.GetPattern(19));
		Assert.Equal(1, loader.GetPatternWidth(49));
		Assert.Equal(new int[,] { { 5 } }, loader.GetPattern(49));
	}

	[Fact]
	public void TheBoardsPipeTextIsListedHighToLowAndUnusableTextGivesNoEntries()
	{
		dreamloLeaderBoard board = new dreamloLeaderBoard();
		// "not a score" yields nothing, while the two-field carol|20 is kept; the list is sorted
		// by score, highest first.
		List<dreamloLeaderBoard.Score> scores = board.ToListHighToLow("bob|10|0||1/2/2026\nalice|30|5|hi|1/2/2026\nnot a score\ncarol|20\n");
		Assert.Equal(new[] { "alice", "carol", "bob" }, scores.Select(s => s.playerName));
		Assert.Equal(new[] { 30, 20, 10 }, scores.Select(s => s.score));
		Assert.Empty(board.ToListHighToLow(string.Empty));
		Assert.Empty(board.ToListHighToLow("<html>not found</html>"));
	}

	[Fact]
	public void LongTextBreaksAtTheFirstSpaceAfterALimitThatDoubles()
	{
		using Game game = new Game().Load();
		game.ToTitle();
		string text = new ScoresPage().ReturnSizedString("aaaa bbbb cccc dddd eeee ffff gggg hhhh iiii jjjj kkkk");
		// Each newline goes in front of a space, which then starts the next line.
		Assert.Equal("aaaa bbbb cccc dddd eeee\n ffff gggg hhhh\n iiii jjjj kkkk", text);
	}

	[Fact]
	public void SecondsShowAsMinutesAndSeconds()
	{
		Assert.Equal("02:05", InGamePage.SecondsToString(125));
		Assert.Equal("00:59", InGamePage.SecondsToString(59));
		Assert.Equal("60:00", InGamePage.SecondsToString(3600));
	}

	[Fact]
	public void AStrokedRectsFillSitsInsideTheStrokeAtTheAnchorNamed()
	{
		using Game game = new Game().Load();
		game.ToTitle();
		AssertStroked(CyroToHelpers.CreateStrokedRect(100f, 50f, "left", "top", 50f, 20f, Color.black, 1f, 2f, Color.gray, 1f), 0f, 1f, 102f, 48f);
		AssertStroked(CyroToHelpers.CreateStrokedRect(100f, 50f, "Right", "BOTTOM", 50f, 20f, Color.black, 1f, 2f, Color.gray, 1f), 1f, 0f, 98f, 52f);
		AssertStroked(CyroToHelpers.CreateStrokedRect(100f, 50f, "center", "middle", 50f, 20f, Color.black, 1f, 2f, Color.gray, 1f), 0.5f, 0.5f, 100f, 50f);
	}

	private static void AssertStroked(FContainer rect, float anchorX, float anchorY, float fillX, float fillY)
	{
		FSprite stroke = (FSprite)rect.children[0];
		FSprite fill = (FSprite)rect.children[1];
		Assert.Equal((100f, 50f, 54f, 24f), (stroke.x, stroke.y, stroke.width, stroke.height));
		// The stroke is the 50 by 20 fill grown by 2 on each side, giving 54 by 24. The fill
		// shifts 2 inward from the anchored edge, so left and top give 102 and 48, right and
		// bottom give 98 and 52, and the centre gives no shift.
		Assert.Equal((fillX, fillY, 50f, 20f), (fill.x, fill.y, fill.width, fill.height));
		Assert.Equal((anchorX, anchorY, anchorX, anchorY), (stroke.anchorX, stroke.anchorY, fill.anchorX, fill.anchorY));
	}
}
