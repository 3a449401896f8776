// Replacement for the dreamlo leaderboard client: the scene's leaderboard object, and the parser
// for the service's pipe format, a "name|score|seconds|text|date" line per entry.
using System;
using System.Collections.Generic;
using UnityEngine;

public class dreamloLeaderBoard : MonoBehaviour
{
    public struct Score
    {
        public string playerName;
        public int score;
        public int seconds;
        public string shortText;
        public string dateString;
    }

    private static dreamloLeaderBoard _sceneLeaderboard;

    public static dreamloLeaderBoard GetSceneDreamloLeaderboard()
    {
        return _sceneLeaderboard;
    }

    /// <summary>The entries, highest score first; a line without a name and a whole score is left out.</summary>
    public List<Score> ToListHighToLow(string highScores)
    {
        List<Score> scores = new List<Score>();
        foreach (string line in (highScores ?? string.Empty).Split('\n', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] fields = line.Trim().Split('|');
            if (fields.Length < 2 || fields[0].Length == 0 || !int.TryParse(fields[1], out int score))
            {
                continue;
            }
            Score entry = new Score { playerName = fields[0], score = score };
            if (fields.Length > 2) int.TryParse(fields[2], out entry.seconds);
            if (fields.Length > 3) entry.shortText = fields[3];
            if (fields.Length > 4) entry.dateString = fields[4];
            scores.Add(entry);
        }
        scores.Sort((a, b) => b.score.CompareTo(a.score));
        return scores;
    }

    private void Awake()
    {
        _sceneLeaderboard = this;
    }
}
