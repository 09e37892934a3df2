// Stand-in for GoogleMobileAds.Api (Google Mobile Ads SDK): only the type names this game uses.
namespace GoogleMobileAds.Api
{
    public class AdSize
    {
    }

    public enum AdPosition
    {
        Top,
        Bottom
    }
}
