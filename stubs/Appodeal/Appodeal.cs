// Stand-in for the Appodeal ads plugin (AppodealAds.Unity.Api/Common): videos are ready once initialized; a shown
// rewarded video is watched to the end unless GAME_ADS_WATCHED=0 closes it early.
using System;
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Common
{
	public interface IRewardedVideoAdListener
	{
		void onRewardedVideoLoaded();
		void onRewardedVideoFailedToLoad();
		void onRewardedVideoShown();
		void onRewardedVideoFinished(int amount, string name);
		void onRewardedVideoClosed(bool finished);
	}
}

namespace AppodealAds.Unity.Api
{
	public class Appodeal
	{
		public const int REWARDED_VIDEO = 128;
		public const int NON_SKIPPABLE_VIDEO = 256;

		// The reward configured for the rewarded video.
		const int RewardAmount = 1;
		const string RewardName = "Heart";

		static int initializedTypes;
		static bool testing;
		static IRewardedVideoAdListener rewardedVideoListener;

		public static void disableLocationPermissionCheck() { }

		public static void setTesting(bool test) { testing = test; }

		public static void initialize(string appKey, int adTypes)
		{
			initializedTypes |= adTypes;
			Debug.Log("[Appodeal] initialized " + appKey + (testing ? " (test ads)" : ""));
		}

		public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) { rewardedVideoListener = listener; }

		public static bool isLoaded(int adTypes) { return (initializedTypes & adTypes) == adTypes; }

		// Non-skippable videos report to their own listener, which the game does not register.
		public static bool show(int adTypes)
		{
			if (!isLoaded(adTypes)) return false;
			bool watched = Environment.GetEnvironmentVariable("GAME_ADS_WATCHED") != "0";
			Debug.Log("[Appodeal] show " + (adTypes == REWARDED_VIDEO ? "rewarded video" : "non-skippable video") + (watched ? ", watched" : ", closed early"));
			if (adTypes == REWARDED_VIDEO && rewardedVideoListener != null)
			{
				rewardedVideoListener.onRewardedVideoShown();
				if (watched) rewardedVideoListener.onRewardedVideoFinished(RewardAmount, RewardName);
				rewardedVideoListener.onRewardedVideoClosed(watched);
			}
			return true;
		}
	}
}
