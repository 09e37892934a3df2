/*
 * Wraps Google Mobile Ads: initialize with an app id, and load interstitial, rewarded or banner
 * ads by ad unit id. Each load passes the ad to Success, or an error string to Fail.
 */
using Garvotor.Ads.Formats;
using GoogleMobileAds.Api;
using System;

namespace Garvotor.Ads.GoogleMobileAds
{
	public interface IGoogleMobileAdsWrapper
	{
		void Initialize(string appId);
		void LoadInterstitial(string adUnitId, Action<IInterstitial> Success, Action<string> Fail);
		void LoadRewardedVideo(string adUnitId, Action<IRewardedVideo> Success, Action<string> Fail);
		void LoadBanner(string adunitid, AdSize size, AdPosition position, Action<IBanner> Success, Action<string> Fail);
	}
}
