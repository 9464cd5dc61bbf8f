// Stand-in for the publisher's rewarded-video service: no ad is ready unless a test sets Ready;
// a request is answered at once, rewarded only when an ad was ready.
using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using TabTale.Publishing;
using UnityEngine;

namespace TabTale.Publishing
{
	public interface IRewardedAds
	{
		bool IsAdReady();
	}

	public class RewardedAds : IRewardedAds
	{
		// Only a test's own call sets this.
		public bool Ready { get; set; }

		public bool IsAdReady()
		{
			return Ready;
		}
	}
}

namespace TabTale
{
	public enum GameElementType
	{
		State
	}

	public class GameElementData
	{
		public GameElementType type;
		public string key;
		public int value;

		public GameElementData(GameElementType type, string key, int value)
		{
			this.type = type;
			this.key = key;
			this.value = value;
		}
	}

	public class RewardedAdReadySignal : Signal<bool> { }

	public class RequestRewardedAdsSignal : Signal<GameElementData> { }

	public class RewardedAdResultSignal : Signal<bool, GameElementData> { }

	// Plays the rewarded ad for the requested element and reports the result.
	public class RequestRewardedAdsCommand : Command
	{
		[Inject]
		public IRewardedAds rewardedAds { get; set; }
		[Inject]
		public RewardedAdResultSignal resultSignal { get; set; }
		[Inject]
		public GameElementData data { get; set; }

		public override void Execute()
		{
			bool rewarded = rewardedAds.IsAdReady();
			Debug.Log("RewardedAds: " + data.key + (rewarded ? " rewarded" : " no ad ready"));
			resultSignal.Dispatch(rewarded, data);
		}
	}
}
