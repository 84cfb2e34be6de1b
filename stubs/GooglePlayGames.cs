// Stand-in for the games-service plug-in (GooglePlayGames): no sign-in and no server. Once
// activated it answers as a signed-in player's service would and keeps each leaderboard's best
// score in memory.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser {
		public static bool DebugLogEnabled;
		readonly Dictionary<string, long> best = new Dictionary<string, long>();

		public static PlayGamesPlatform Activate() {
			PlayGamesPlatform platform = new PlayGamesPlatform();
			Social.Active = platform;
			return platform;
		}

		public ILocalUser localUser { get { return this; } }

		public void Authenticate(Action<bool> callback) { callback(true); }

		public void ReportScore(long score, string board, Action<bool> callback) {
			best[board] = best.TryGetValue(board, out long old) ? Math.Max(old, score) : score;
			Debug.Log("score " + score + " reported to " + board);
			callback(true);
		}

		public void ShowLeaderboardUI() {
			Debug.Log("leaderboards:");
			foreach (KeyValuePair<string, long> board in best) Debug.Log(board.Key + " best " + board.Value);
		}
	}
}
