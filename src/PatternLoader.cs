using System;

/// <summary>
/// The formation of each level, walked row by row. Normal levels fill a 6x11 grid with the enemy type
/// of their ten (type 1 for levels 0-8, 2 for 10-18 and so on, 5 from level 40 on). The boss levels 9,
/// 19, 29, 39 and 49 hold a single boss of their ten's type.
/// </summary>
public class PatternLoader
{
	private const int Rows = 6;
	private const int Columns = 11;

	public PatternLoader()
	{
	}

	public int[,] GetPattern(int patternLevel)
	{
		int enemyType = Math.Min(patternLevel / 10 + 1, 5);
		if (IsBossLevel(patternLevel))
		{
			return new int[,] { { enemyType } };
		}
		int[,] pattern = new int[Rows, Columns];
		for (int row = 0; row < Rows; row++)
		{
			for (int column = 0; column < Columns; column++)
			{
				// Row 0 holds columns 3 to 7, row 1 columns 1 to 9, and rows 2 to 5 are full: the
				// cells that InGamePage.CheckBreakoutChance watches.
				if (row >= 2 || (row == 1 && column >= 1 && column <= 9) || (row == 0 && column >= 3 && column <= 7))
				{
					pattern[row, column] = enemyType;
				}
			}
		}
		return pattern;
	}

	public int GetPatternWidth(int patternLevel)
	{
		return IsBossLevel(patternLevel) ? 1 : Columns;
	}

	private static bool IsBossLevel(int level)
	{
		return level % 10 == 9 && level < 50;
	}
}
