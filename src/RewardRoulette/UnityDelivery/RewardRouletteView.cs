/*
 * Roulette view contract. Show takes the rewards and a video flag, and OnSpin and OnCancel report
 * user choices. StartSpinning returns nothing, while FinishSpinning takes a reward slot index and
 * emits Unit, so callers can chain work after it.
 */
using System;
using System.Collections.Generic;
using Garvotor.Fenix.RewardRoulette.Core.Domain;
using Garvotor.Fenix.Shared.UnityDelivery;
using UniRx;

namespace Garvotor.Fenix.RewardRoulette.UnityDelivery
{
    public interface RewardRouletteView
    {
        event Action OnSpin;
        event Action OnCancel;
        void Setup(SoundPlayer soundPlayer);
        void Show(IEnumerable<Reward> rewards, bool isVideo);
        void Hide();
        void StartSpinning();
        IObservable<Unit> FinishSpinning(int rewardSlot);
    }
}
