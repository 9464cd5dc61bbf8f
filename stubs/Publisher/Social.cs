// Stand-in for the publisher's social (game centre / Google Play games) service: a sign-in attempt
// reports failure unless a test has made sign-in available; scores go to the log. Also the rate-us
// service: a rating request goes to the log.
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

		// Only a test's own call sets this: a sign-in then succeeds.
		public bool SignInAvailable { get; set; }

		bool m_SignedIn;

		public bool IsAuthenticated { get { return m_SignedIn; } }

		public void Init()
		{
			Authenticate();
		}

		public void Authenticate()
		{
			m_SignedIn = SignInAvailable;
			Debug.Log("SocialService: sign-in " + (m_SignedIn ? "done" : "unavailable"));
			if (onAuthenticateEvent != null)
				onAuthenticateEvent(m_SignedIn);
		}

		public void SetPlayerScore(string leaderboardId, int score)
		{
			Debug.Log("SocialService: score " + score + " for " + leaderboardId + (m_SignedIn ? " sent" : " not sent (not signed in)"));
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
