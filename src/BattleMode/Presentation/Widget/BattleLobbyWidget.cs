/*
 * Lobby whose play button raises OnPlayButtonClick and can be toggled; it also exposes a
 * MinishopWidget.
 */
using System;
using Garvotor.Fenix.Minishop.Presentation;

namespace Garvotor.Fenix.BattleMode.Presentation.Widget
{
    public interface BattleLobbyWidget
    {
        event Action OnPlayButtonClick;

        void DisableButton();
        void EnableButton();

        MinishopWidget GetMinishopWidget();
    }
}
