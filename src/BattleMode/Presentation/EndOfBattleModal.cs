/*
 * Declares the end-of-battle modal. Setup supplies sound and translation, and Show takes the
 * BattleProgress and returns an observable. Crowns can be shown as a reward amount or hidden, and
 * the play-again option can be shown and raises OnPlayAgain.
 */
using System;
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.Shared.UnityDelivery;
using Garvotor.Translation;
using UniRx;

namespace Garvotor.Fenix.BattleMode.Presentation
{
    public interface EndOfBattleModal
    {
        event Action OnClose;

        void Setup(SoundPlayer soundPlayer, Translator translator);

        void Hide();

        IObservable<Unit> Show(BattleProgress progress);

        void ShowCrownsAsRewards(int crownsAmount);

        void HideCrowns();

        event Action OnPlayAgain;

        void ShowPlayAgain();
    }
}
