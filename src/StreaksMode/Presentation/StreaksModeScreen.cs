/*
 * Streaks mode screen with back, start and rules click events; show, hide and refresh calls; a
 * list of stage widgets; confetti; a time string; and two observable animations, one for the intro
 * and one for moving the arrow to a stage.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine.UI;

namespace Garvotor.Fenix.StreaksMode.Presentation
{
    public interface StreaksModeScreen
    {
        event Action OnBackButtonClick;
        event Action OnGameStartButtonClick;
        event Action OnRulesButtonClick;
        void Show();
        void Hide();
        void Refresh();

        List<StageWidget> GetStages();

        void PlayConfettis();
        void UpdateTime(string time);
        IObservable<Unit> PlayInitialAnimation();
        IObservable<Unit> SetArrowPosition(int currentStage);
    }
}
