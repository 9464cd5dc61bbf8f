// Stand-in for the publisher's social (game centre / Google Play games) service: never signed in,
// every sign-in attempt reports failure; scores go to the log. Also the rate-us service: a rating
// request goes to the log.
using System;
using strange.extensions.signal.impl;
using UnityEngine;

namespace TabTale
{
	public interface ISocialService
	{
		event Action<bool> onAuthenticateEvent;
		bool IsAuthenticated { get; }
		void Init();
		void Authenticate();
		void SetPlayerScore(string leaderboardId, int score);
	}

	public class SocialService : ISocialService
	{
		public event Action<bool> onAuthenticateEvent;

		public bool IsAuthenticated { get { return false; } }

		public void Init()
		{
			Authenticate();
		}

		public void Authenticate()
		{
			Debug.Log("SocialService: sign-in unavailable");
			if (onAuthenticateEvent != null)
				onAuthenticateEvent(false);
		}

		public void SetPlayerScore(string leaderboardId, int score)
		{
			Debug.Log("SocialService: score " + score + " for " + leaderboardId + " not sent (not signed in)");
		}
	}

	// No leaderboard config is loaded, so a leaderboard's name serves as its id.
	public class LeaderboardConfigModel
	{
		public string GetLeaderboardId(string name)
		{
			return name;
		}
	}

	public class RequestShowLeaderboardSignal : Signal { }

	public class RequestShowAchievementsSignal : Signal { }

	public interface IRateUsService
	{
		void RateUs();
	}

	public class RateUsService : IRateUsService
	{
		public void RateUs()
		{
			Debug.Log("RateUsService: rating request not sent (no store page here)");
		}
	}
}
