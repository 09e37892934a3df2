// Stand-in for Garvotor.Ads (ads framework): only the members this game calls.
namespace Garvotor.Ads.Providers
{
    /// <summary>An ad network; placements in the config name the provider that serves them.</summary>
    public interface IAdsProvider
    {
        string Name { get; }
    }
}

namespace Garvotor.Ads.GoogleMobileAds
{
    public class GoogleMobileAdsProvider : Providers.IAdsProvider
    {
        public GoogleMobileAdsProvider(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
