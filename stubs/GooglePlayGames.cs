// Stand-in for the Google Play Games plug-in (leaderboard and sign-in service), not a rebuild of it:
// it logs what the game asks of it, and no player can sign in here.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {

	public class PlayGamesPlatform : ISocialPlatform, ILocalUser {
		string defaultLeaderboard;

		public static PlayGamesPlatform Activate() {
			PlayGamesPlatform platform = new PlayGamesPlatform();
			Social.Active = platform;
			return platform;
		}

		public void SetDefaultLeaderboardForUI(string leaderboardId) {
			defaultLeaderboard = leaderboardId;
		}

		public ILocalUser localUser { get { return this; } }

		public void Authenticate(Action<bool> callback) {
			Engine.Log("leaderboard: sign-in asked");
			callback(false);
		}

		public void ReportScore(long score, string board, Action<bool> callback) {
			Engine.Log("leaderboard: score " + score + " reported to " + board);
			callback(false);
		}

		public void ShowLeaderboardUI() {
			Engine.Log("leaderboard: " + defaultLeaderboard + " shown");
		}
	}
}
