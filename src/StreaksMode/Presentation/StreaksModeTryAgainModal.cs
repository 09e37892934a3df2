/*
 * Streaks try-again modal. It shows the achieved streak against the required one, raises play and
 * close events, and exposes a minishop view that can be toggled on or off.
 */
using System;
using Garvotor.Fenix.Minishop.UnityDelivery;

namespace Garvotor.Fenix.StreaksMode.Presentation
{
    public interface StreaksModeTryAgainModal
    {
        event Action OnPlay;
        event Action OnClose;
        void Show(int achievedStreak, int requiredStreak);
        void Hide();
        UnityMinishopWidget GetMinishopView();
        void TogglePowerUpsMinishop(bool minishopEnabled);
    }
}
