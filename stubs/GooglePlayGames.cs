// Stand-in for Google Play Games (GooglePlayGames), a sign-in and games service that can't be had here. It signs the
// local user in, keeps the scores and achievement progress reported to it and answers with success; showing a UI
// prints what it holds.
using System;
using System.Collections.Generic;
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
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static PlayGamesPlatform Instance { get; private set; }

        public readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        public readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

        public bool authenticated { get; private set; }
        public ILocalUser localUser => this;

        // Each start of the game activates a new session of the service.
        public static PlayGamesPlatform Activate()
        {
            Instance = new PlayGamesPlatform();
            Social.Active = Instance;
            return Instance;
        }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }

        // The host's side: the player signs out.
        public void SignOut() => authenticated = false;

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            scores[board] = Math.Max(score, scores.GetValueOrDefault(board));
            callback(true);
        }

        public void ReportProgress(string achievementId, double progress, Action<bool> callback)
        {
            achievements[achievementId] = progress;
            callback(true);
        }

        public void ShowAchievementsUI()
        {
            Console.WriteLine("[achievements] " + string.Join(", ", achievements));
        }

        public void ShowLeaderboardUI(string board)
        {
            Console.WriteLine("[leaderboard " + board + "] best " + scores.GetValueOrDefault(board));
        }
    }
}
