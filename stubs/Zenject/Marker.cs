// Stand-in for Zenject (dependency injection): the game imports the namespace and uses nothing from it.
namespace Zenject
{
    internal static class Marker
    {
    }
}
