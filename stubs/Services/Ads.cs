// Stand-in for the Google Mobile Ads service (GoogleMobileAds.Api). No ad is fetched or shown: a load
// succeeds at once, and showing an ad plays out what a viewer who watches it to the end causes.
// A test's own call to MobileAds.FailNextLoad makes the next load fail, for the no-ad branches.
using System;

namespace GoogleMobileAds.Api
{
	public static class MobileAds
	{
		static string failure;
		public static void Initialize(string appId) { }
		public static void FailNextLoad(string message) { failure = message; }
		internal static string TakeFailure() { string f = failure; failure = null; return f; }
	}

	public class AdRequest
	{
		public class Builder
		{
			public Builder AddTestDevice(string deviceId) { return this; }
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs { public string Message { get; set; } }

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	/// <summary>What both kinds of ad share: a load that succeeds at once unless a test made it fail,
	/// and a show that takes the loaded ad.</summary>
	public abstract class LoadableAd
	{
		bool loaded;
		public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		protected void Load()
		{
			string failure = MobileAds.TakeFailure();
			loaded = failure == null;
			if (loaded) OnAdLoaded?.Invoke(this, EventArgs.Empty);
			else OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = failure });
		}
		public bool IsLoaded() { return loaded; }
		protected bool Open()
		{
			if (!loaded) return false;
			loaded = false;
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			return true;
		}
		protected void Close() { OnAdClosed?.Invoke(this, EventArgs.Empty); }
		public void Destroy() { loaded = false; }
	}

	public class InterstitialAd : LoadableAd
	{
		public InterstitialAd(string adUnitId) { }
		public void LoadAd(AdRequest request) { Load(); }
		public void Show() { if (Open()) Close(); }
	}

	public class RewardBasedVideoAd : LoadableAd
	{
		internal static RewardBasedVideoAd instance;
		string unit;
		public static RewardBasedVideoAd Instance { get { return instance ?? (instance = new RewardBasedVideoAd()); } }
		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<Reward> OnAdRewarded;

		public void LoadAd(AdRequest request, string adUnitId)
		{
			unit = adUnitId;
			Load();
		}
		public void Show()
		{
			if (!Open()) return;
			OnAdStarted?.Invoke(this, EventArgs.Empty);
			OnAdRewarded?.Invoke(this, new Reward { Type = unit, Amount = 1 });
			Close();
		}
	}
}
