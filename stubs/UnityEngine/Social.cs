// Stand-in for Unity's Social API (Game Center's sign-in is not rebuilt): nobody is signed in, so
// no scores load and none is reported.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private class LocalUser : ILocalUser
        {
            public bool authenticated
            {
                get { return false; }
            }

            public string id
            {
                get { return string.Empty; }
            }
        }

        public static ILocalUser localUser { get; } = new LocalUser();

        public static void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            callback(new IScore[0]);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            callback(false);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
    }

    public interface IScore
    {
        string userID { get; }
        long value { get; }
    }
}
