/*
 * Declares the battle button. It renders for a given BattleState or for no game, shows a countdown
 * in whole seconds, is set up with sound and translation, and raises OnClick.
 */
using Garvotor.Fenix.BattleMode.Core.Domain;
using System;
using Garvotor.Fenix.Shared.UnityDelivery;
using Garvotor.Translation;

namespace Garvotor.Fenix.BattleMode.Presentation.Widget
{
    public interface BattleButtonWidget
    {
        event Action OnClick;
        void Show(BattleState battleState);
        void ShowWhenNoGame();
        void Hide();
        void ShowTimer(int secondsLeft);
        void Setup(SoundPlayer soundPlayer, Translator translator);
    }
}
