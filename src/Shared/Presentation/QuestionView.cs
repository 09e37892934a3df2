/*
 * Question screen contract parameterised by GameMode. Answers come back through OnGuess as an
 * AnswerOrdinal, and a timeout comes back through OnTimeUp. Feedback and flip methods return
 * IObservable<Unit>, so a caller can chain the next step after them. Other members fill in
 * question data, update the timer and score displays, apply power-up effects, and expose the four
 * answer spotlights as GameObjects.
 */
using System;
using System.Collections.Generic;
using Garvotor.Fenix.ClassicMode.Core;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.PowerUps;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Shared.UnityDelivery;
using Garvotor.Fenix.Shared.UnityDelivery.Widgets;
using UniRx;
using UnityEngine;
using Category = Garvotor.Fenix.Shared.Core.Domain.Category;

// ReSharper disable OptionalParameterHierarchyMismatch

namespace Garvotor.Fenix.Shared.Presentation
{
    public interface QuestionView
    {
        event Action OnTimeUp;
        event Action<AnswerOrdinal> OnGuess;
        void Setup(SoundPlayer soundPlayer);
        void Hide();
        void Show();
        void ShowInitialQuestion();
        /// <summary>
        /// useVfx defaults to false when a caller omits it.
        /// </summary>
        IObservable<Unit> ShowWithFlip(bool useVfx = false);
        void FillQuestionData(Question question, int secondsToAnswer, GameMode gameMode);
        void ShowQuestionRateResumed(Question question, GameMode gameMode);
        IObservable<Unit> ShowCorrectFeedback(AnswerOrdinal correctAnswer);
        /// <summary>
        /// Takes both the correct answer and the player's guess, whereas ShowCorrectFeedback needs
        /// only the correct one.
        /// </summary>
        IObservable<Unit> ShowIncorrectFeedback(AnswerOrdinal correctAnswer, AnswerOrdinal guess);
        IObservable<Unit> ShowTimeUpFeedback();
        IObservable<Unit> ShowAnotherGuessFeedback();
        void SetButtonsInteractable(bool interactable);
        /// <summary>
        /// Takes one state for each AnswerOrdinal key, so several answers can be updated in one
        /// call.
        /// </summary>
        void SetAnswersStates(Dictionary<AnswerOrdinal, AnswerState> answerStates);
        void ShowStreakProgress(int currentStreak, int currentGoal);
        void ShowBattleScore(int playerScore, int opponentScore);
        void SetCategoryTitle(Category category);
        PowerUpsWidgetNavigator GetPowerUpsWidgetView();
        void UpdateTime(int time);
        void ShowDoubleGuessAnimation();
        void StopClock();
        IObservable<QuestionRate> ShowRate();
        void DisposeSubscriptions();
        void ShowNotEnoughGold();
        void BombAnswers(BombedAnswers bombedAnswers);
        /// <summary>
        /// status defaults to true, so a call without arguments passes true.
        /// </summary>
        void EnableBattleModeAssets(bool status = true);
        void ShowBattleTimer(float remainingSeconds);
        void HideBattleTimer();
        IObservable<Unit> PlayExtraTime();
        GameObject GetFirstAnswerSpotlight();
        GameObject GetSecondAnswerSpotlight();
        GameObject GetThirdAnswerSpotlight();
        GameObject GetFourthAnswerSpotlight();
    }
}
