// Stand-in for Google Play Games (GooglePlayGames, GooglePlayGames.BasicApi), the sign-in service. Sign-in
// answers half a second later and succeeds only while the device is online; each user's best (lowest) score
// is kept per leaderboard; score loads, achievements and leaderboard screens are printed.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private readonly LocalUser _localUser = new LocalUser();
        private readonly Dictionary<string, Dictionary<string, long>> _scores = new Dictionary<string, Dictionary<string, long>>();

        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();

        public ILocalUser localUser => _localUser;

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        internal static void Reset() => Instance = new PlayGamesPlatform();

        public void SignOut() => _localUser.authenticated = false;

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            // Only prints here, and the callback gives the sign-in state; Play Games sends the
            // progress and reports its servers' answer.
            Debug.Log("Play Games: achievement " + achievementID + " at " + progress + "%");
            callback?.Invoke(_localUser.authenticated);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!_localUser.authenticated) {
                callback(false);
                return;
            }
            if (!_scores.TryGetValue(board, out var scores)) {
                _scores[board] = scores = new Dictionary<string, long>();
            }
            // Keeps each user's lowest score in memory; Play Games sends the score to its servers,
            // where the leaderboard's own sort order decides which is best.
            scores[_localUser.id] = scores.TryGetValue(_localUser.id, out var kept) ? Math.Min(kept, score) : score;
            Debug.Log("Play Games: score " + score + " reported to " + board);
            callback(true);
        }

        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
            LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            Debug.Log("Play Games: loading the " + collection + " scores of " + leaderboardId);
            _scores.TryGetValue(leaderboardId, out var scores);
            // Always ranks ascending and ignores start and timeSpan; Play Games uses those
            // arguments to choose the rows.
            var ranked = (scores ?? new Dictionary<string, long>()).OrderBy(s => s.Value).Select((s, i) => (IScore)new Score(s.Key, s.Value, i + 1)).ToArray();
            callback(new LeaderboardScoreData {
                Valid = _localUser.authenticated,
                ApproximateCount = (ulong)ranked.Length,
                Scores = ranked.Take(rowCount).ToArray()
            });
        }

        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) =>
            callback(userIDs.Contains(_localUser.id) ? new IUserProfile[] { _localUser } : new IUserProfile[0]);

        /// <summary>
        /// Only prints here; Play Games opens its leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI(string leaderboardId) => Debug.Log("Play Games: showing leaderboard " + leaderboardId);

        public void ShowLeaderboardUI() => Debug.Log("Play Games: showing the leaderboards");

        private class LocalUser : ILocalUser
        {
            public string userName => "Player";
            public string id => "local-player";
            public bool authenticated { get; set; }

            /// <summary>Answers half a second of frames later.</summary>
            public void Authenticate(Action<bool> callback) => Engine.Later(() => {
                authenticated = Application.internetReachability != NetworkReachability.NotReachable;
                callback(authenticated);
            }, 30);
        }

        private class Score : IScore
        {
            public Score(string userID, long value, int rank)
            {
                this.userID = userID;
                this.value = value;
                this.rank = rank;
            }

            public string userID { get; }
            public long value { get; set; }
            public int rank { get; }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart { TopScores, PlayerCentered }

    public enum LeaderboardCollection { Public, Social }

    public enum LeaderboardTimeSpan { Daily, Weekly, AllTime }

    public class LeaderboardScoreData
    {
        public bool Valid { get; internal set; }
        public ulong ApproximateCount { get; internal set; }
        public IScore[] Scores { get; internal set; }
    }
}
