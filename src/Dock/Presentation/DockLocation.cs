/*
 * Screens the dock can navigate to, such as Home, Games and Shop.
 */
namespace Garvotor.Fenix.Dock.Presentation
{
	public enum DockLocation
	{
		Dashboard,
		Friends,
		Teams,
		Shop,
		Settings,
		Home,
		Games
	}
}
