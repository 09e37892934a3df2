// Stand-in for Garvotor.Ads (ads framework): only the members this game calls.
using System;

namespace Garvotor.Ads.Formats
{
    public class AdEvents
    {
        public Action OnClose = () => { };
        public Action OnLeavingApplication = () => { };
        public Action<RewardedVideoReward> OnReward = _ => { };
    }

    public class RewardedVideoReward
    {
    }

    // Loaded ad formats, named by IGoogleMobileAdsWrapper (which nothing implements).
    public interface IInterstitial
    {
    }

    public interface IRewardedVideo
    {
    }

    public interface IBanner
    {
    }
}
