using Garvotor.Fenix.Shared.Presentation.Navigation;
using Garvotor.Fenix.StreaksMode.Presentation.Navigation;

namespace Garvotor.Fenix.Missions.Presentation.Navigation
{
    /// <summary>
    /// Leaves the missions and collections screens for home.
    /// </summary>
    public class MainNavigator : StreaksModeMainNavigator
    {
        protected MainNavigator()
        {
        }

        public MainNavigator(Navigator navigator) : base(navigator)
        {
        }
    }
}
