// Stand-in for Garvotor.Localization: the game imports the namespace and uses nothing from it.
namespace Garvotor.Localization
{
    internal static class Marker
    {
    }
}
