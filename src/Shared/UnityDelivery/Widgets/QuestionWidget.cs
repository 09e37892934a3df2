/*
 * Shows a question on four fixed AnswerButtons and reports clicks as answer ordinals through
 * OnGuess. Ordinals reach the buttons through one mapping, in which anything other than First,
 * Second or Third goes to the fourth button. The Set methods change colour and interactability per
 * button, while the battle timer and the double-guess animation are separate pieces switched by
 * their own calls. Setup must run before PlaySound.
 */
using System;
using System.Collections.Generic;
using Garvotor.Fenix.DevelopmentTools;
using Garvotor.Fenix.Shared.Core;
using TMPro;
using UnityEngine;

namespace Garvotor.Fenix.Shared.UnityDelivery.Widgets
{
    /// <summary>
    /// The question statement, its four answer buttons and the battle countdown.
    /// </summary>
    public class QuestionWidget : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI statement;
        [SerializeField] private AnswerButton firstAnswer;
        [SerializeField] private AnswerButton secondAnswer;
        [SerializeField] private AnswerButton thirdAnswer;
        [SerializeField] private AnswerButton fourthAnswer;
        [SerializeField] private Color enabledColor;
        [SerializeField] private Color disabledColor;
        [SerializeField] private Color incorrectColor;
        [SerializeField] private Color correctColor;
        [SerializeField] private GameObject battleTimer;
        [SerializeField] private TextMeshProUGUI battleTimerText;
        [SerializeField] private Animator doubleGuessAnimator;
        [SerializeField] private AudioClip questionSound;

        /// <summary>
        /// Starts with an empty handler, so clicks with no subscriber do nothing.
        /// </summary>
        public event Action<AnswerOrdinal> OnGuess = ordinal => { };

        private SoundPlayer soundPlayer;

        private void Awake()
        {
            // Registered once in Awake, so each button always reports the same ordinal.
            firstAnswer.AddClickListener(() => OnGuess(AnswerOrdinal.First));
            secondAnswer.AddClickListener(() => OnGuess(AnswerOrdinal.Second));
            thirdAnswer.AddClickListener(() => OnGuess(AnswerOrdinal.Third));
            fourthAnswer.AddClickListener(() => OnGuess(AnswerOrdinal.Fourth));
        }

        public void Setup(SoundPlayer soundPlayer)
        {
            this.soundPlayer = soundPlayer;
        }

        /// <summary>
        /// The correct answer is only marked when the debug menu asks for it.
        /// </summary>
        public void SetQuestion(string text, List<string> answers, AnswerOrdinal correctAnswer)
        {
            statement.text = text;
            // With fewer than four answers the remaining buttons keep their earlier text; with
            // more, every extra answer lands on the fourth button, so it ends up showing the last
            // one in the list. Colours and interactability are not reset here.
            for (var index = 0; index < answers.Count; index++)
                Answer(index.ToAnswerOrdinal()).SetText(answers[index]);

            if (DebugStorage.ShouldShowCorrectAnswer())
                Answer(correctAnswer).SetBackgroundColor(correctColor);
        }

        public void SetAnswerEnabled(AnswerOrdinal answer)
        {
            Answer(answer).SetInteractable(true);
            Answer(answer).SetBackgroundColor(enabledColor);
        }

        public void SetAnswerDisabled(AnswerOrdinal answer)
        {
            Answer(answer).SetInteractable(false);
            Answer(answer).SetBackgroundColor(disabledColor);
        }

        public void SetAnswerIncorrect(AnswerOrdinal answer)
        {
            Answer(answer).SetInteractable(false);
            Answer(answer).SetBackgroundColor(incorrectColor);
        }

        public void SetAnswerCorrect(AnswerOrdinal answer)
        {
            // Only the colour changes; interactability stays as it was.
            Answer(answer).SetBackgroundColor(correctColor);
        }

        public void SetBomb(AnswerOrdinal answer)
        {
            Answer(answer).Bomb();
            // Disabling after Bomb also sets the disabled colour and blocks clicks.
            SetAnswerDisabled(answer);
        }

        public void SetButtonsInteractable(bool interactable)
        {
            // Only interactability changes; each button keeps its colour.
            firstAnswer.SetInteractable(interactable);
            secondAnswer.SetInteractable(interactable);
            thirdAnswer.SetInteractable(interactable);
            fourthAnswer.SetInteractable(interactable);
        }

        public void ShowBattleTimer(float remainingSeconds)
        {
            battleTimer.SetActive(true);
            // Seconds round up before formatting, so 75.3 shows 1:16 and 0.2 shows 0:01. Only
            // whole seconds reach the format, and m is the minutes part alone, so 3600 shows 0:00.
            battleTimerText.text = TimeSpan.FromSeconds(Math.Ceiling(remainingSeconds)).ToString(@"m\:ss");
        }

        public void HideBattleTimer()
        {
            battleTimer.SetActive(false);
        }

        public void PlaySound()
        {
            soundPlayer.Play(questionSound);
        }

        public void ShowDoubleGuessAnimation()
        {
            // The animator object is activated before its trigger is set.
            doubleGuessAnimator.gameObject.SetActive(true);
            doubleGuessAnimator.SetTrigger("show");
        }

        public void CloseDoubleGuessAnimation()
        {
            doubleGuessAnimator.gameObject.SetActive(false);
        }

        public void ShowWrongGuessAnimation()
        {
            // This only sets the trigger and does not activate the animator object, so it relies
            // on ShowDoubleGuessAnimation having run.
            doubleGuessAnimator.SetTrigger("wrong");
        }

        private AnswerButton Answer(AnswerOrdinal answer)
        {
            switch (answer)
            {
                case AnswerOrdinal.First:
                    return firstAnswer;
                case AnswerOrdinal.Second:
                    return secondAnswer;
                case AnswerOrdinal.Third:
                    return thirdAnswer;
                default:
                    return fourthAnswer;
            }
        }
    }
}
