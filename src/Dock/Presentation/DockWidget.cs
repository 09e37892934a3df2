/*
 * Declares the navigation dock. Show takes the location to display and an optional previous
 * location. OnNavigate and OnBackAction report taps, individual buttons can be hidden, and badges
 * show counts for games and teams.
 */
using System;
using Functional.Maybe;

namespace Garvotor.Fenix.Dock.Presentation
{
    public interface DockWidget
    {
        event Action<DockLocation> OnNavigate;
        event Action OnBackAction;

        void Show(DockLocation locationToShow, Maybe<DockLocation> previousLocation);
        void Hide();

        // Games Badge

        void SetGamesBadge(int count, bool alreadySeen);
        void ToggleButtonVisible(DockLocation button, bool visible);
        void SetTeamsBadge(int count);
    }
}
