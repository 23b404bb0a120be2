// Plain stand-in for the Play Games sign-in and leaderboard service: the player signs in at once, scores are kept
// in memory and a leaderboard is "shown" by printing it.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static PlayGamesPlatform Instance;

        // Set by a test: the player declines to sign in.
        public bool playerDeclines;
        bool signedIn;
        readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) => Instance = new PlayGamesPlatform();

        public static void Activate() => Social.Active = Instance;

        public void Authenticate(Action<bool> callback)
        {
            signedIn = !playerDeclines;
            callback(signedIn);
        }

        public bool IsAuthenticated() => signedIn;

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bestScores[board] = Math.Max(bestScores.GetValueOrDefault(board), score);
            callback(true);
        }

        public void ShowLeaderboardUI(string board) => Console.WriteLine("Leaderboard " + board + ": " + bestScores[board]);
    }
}
