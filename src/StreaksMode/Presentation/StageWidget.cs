/*
 * A single stage marker in streaks mode, with pending, won and selected marks, setup from the
 * required streak and crowns, and animations. Only the win animation returns an observable.
 */
using System;
using UniRx;

namespace Garvotor.Fenix.StreaksMode.Presentation
{
    public interface StageWidget
    {
        void MarkAsPending();
        void MarkAsWon();
        void MarkAsSelected();
        void Setup(int requiredStreak, int crowns);
        IObservable<Unit> PlayWinAnimation();
        void PlayUnlockAnimation();
        void ShowWinVfx();
    }
}
