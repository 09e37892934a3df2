/*
 * Drives the on-screen question: statement, answers, category header and character, clock and
 * question Animator. Player picks and timeouts are reported through OnGuess and OnTimeUp. Child
 * widgets do the drawing, and this view sequences them. For example, ShowInitialQuestion shows the
 * view, enables every answer and plays "start", and it starts the clock only once that animation
 * has finished. Clock subscriptions handed to the header live in subscriptions and are released by
 * Hide or DisposeSubscriptions. The rating screen merges three buttons into one QuestionRate
 * stream, and the Return key can press the neutral one. QuestionCharacters maps categories to
 * Spine characters, and GuessFeedback picks random feedback keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.ClassicMode.Core;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.PowerUps;
using Garvotor.Fenix.ClassicMode.UnityDelivery.Widgets;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Shared.Presentation;
using Garvotor.Fenix.Shared.UnityDelivery.VideoFx;
using Garvotor.Fenix.Shared.UnityDelivery.Widgets;
using Garvotor.Fenix.Utils;
using Functional.Maybe;
using Spine.Unity;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using Garvotor.Utilities.Rx;
using Random = System.Random;

namespace Garvotor.Fenix.Shared.UnityDelivery.View
{
    public class UnityQuestionView : MonoBehaviour, QuestionView
    {
        [SerializeField] private Animator questionAnimator = default;
        [SerializeField] private Animator noMoreGoldAnimator = default;
        [SerializeField] private SimpleVfx skipVfx= default;
        [SerializeField] private QuestionCharacters characters = default;
        [SerializeField] private FeedbackWidget feedbackWidget = default;
        [SerializeField] private QuestionWidget questionWidget = default;
        [SerializeField] private HeaderWidget headerWidget = default;
        [SerializeField] private PowerUpsWidgetNavigator powerUpsWidgetNavigator = default;
        [SerializeField] private GameObject battleModeAssets = default;
        [SerializeField] private Button rateNeutralButton = default;
        [SerializeField] private Button rateNegativeButton = default;
        [SerializeField] private Button ratePositiveButton = default;
        [SerializeField] private GameObject firstOptionSpotlight = default;
        [SerializeField] private GameObject secondOptionSpotlight = default;
        [SerializeField] private GameObject thirdOptionSpotlight = default;
        [SerializeField] private GameObject fourthOptionSpotlight = default;

        /// <summary>
        /// Raised from Guess with the ordinal the question widget reported.
        /// </summary>
        public virtual event Action<AnswerOrdinal> OnGuess;
        public virtual event Action OnTimeUp;

        /// <summary>
        /// Passed to headerWidget.SetupClock each time the clock is configured, so whatever the
        /// header registers there is released together.
        /// </summary>
        private readonly Disposer subscriptions = Disposer.Create();
        private IDisposable timeUpSubscription;
        /// <summary>
        /// One-shot action that Update runs on Return; it is a no-op until ShowRate sets it, and
        /// Update resets it after each use.
        /// </summary>
        private Action ReturnAction = () => { };

        /// <summary>
        /// Subscribes to the widget before hiding, so picks are forwarded from the first Show
        /// onward; the view starts inactive.
        /// </summary>
        private void Awake()
        {
            questionWidget.OnGuess += Guess;
            Hide();
        }

        /// <summary>
        /// Hands the shared SoundPlayer to every child widget that plays sounds; call before
        /// showing a question.
        /// </summary>
        public void Setup(SoundPlayer soundPlayer)
        {
            questionWidget.Setup(soundPlayer);
            feedbackWidget.Setup(soundPlayer);
            headerWidget.Setup(soundPlayer);
            powerUpsWidgetNavigator.Setup(soundPlayer);
        }

        /// <summary>
        /// Releases clock subscriptions first, then deactivates the view and clears any feedback
        /// left on screen.
        /// </summary>
        public virtual void Hide()
        {
            subscriptions.Dispose();
            gameObject.SetActive(false);
            feedbackWidget.HideFeedback();
        }

        public GameObject GetFirstAnswerSpotlight()
        {
            return firstOptionSpotlight;
        }

        public GameObject GetSecondAnswerSpotlight()
        {
            return secondOptionSpotlight;
        }
        
        public GameObject GetThirdAnswerSpotlight()
        {
            return thirdOptionSpotlight;
        }
        
        public GameObject GetFourthAnswerSpotlight()
        {
            return fourthOptionSpotlight;
        }

        /// <summary>
        /// Only the ordinals present in the dictionary change; the others keep their current look.
        /// Any AnswerState besides Enabled, Disabled and Incorrect throws.
        /// </summary>
        public virtual void SetAnswersStates(Dictionary<AnswerOrdinal, AnswerState> answerStates)
        {
            foreach (var option in answerStates)
            {
                switch (option.Value)
                {
                    case AnswerState.Enabled:
                        questionWidget.SetAnswerEnabled(option.Key);
                        break;
                    case AnswerState.Disabled:
                        questionWidget.SetAnswerDisabled(option.Key);
                        break;
                    case AnswerState.Incorrect:
                        questionWidget.SetAnswerIncorrect(option.Key);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("state", option.Value, null);
                }
            }
        }

        public virtual void BombAnswers(BombedAnswers bombedAnswers)
        {
            // A bomb always hits exactly two answers, each marked separately.
            questionWidget.SetBomb(bombedAnswers.First);
            questionWidget.SetBomb(bombedAnswers.Second);
        }

        public virtual void EnableBattleModeAssets(bool status = true)
        {
            battleModeAssets.SetActive(status);
        }

        public virtual void ShowBattleTimer(float remainingSeconds)
        {
            // The battle timer is visible only in the last minute: 75 seconds hides it, 60 or less
            // shows it.
            if (remainingSeconds <= 60)
                questionWidget.ShowBattleTimer(remainingSeconds);
            else
                questionWidget.HideBattleTimer();
        }

        public virtual void HideBattleTimer()
        {
            questionWidget.HideBattleTimer();
        }

        public virtual void ShowStreakProgress(int currentStreak, int currentGoal)
        {
            headerWidget.SetProgressValue(currentStreak, currentGoal);
        }

        public virtual void ShowBattleScore(int playerScore, int opponentScore)
        {
            headerWidget.ShowBattleScore(playerScore, opponentScore);
        }

        public virtual void SetCategoryTitle(Category category)
        {
            headerWidget.SetCategoryTitle(category);
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
            feedbackWidget.HideFeedback();
        }

        /// <summary>
        /// Subscribe is what makes the completion callback run. The clock starts only after the
        /// "start" animation reports completion, not when the view appears.
        /// </summary>
        public virtual void ShowInitialQuestion()
        {
            Show();
            EnableEveryAnswer();
            PlayStart().DoOnCompleted(StartClock).Subscribe();
        }

        /// <summary>
        /// The returned stream must be subscribed by the caller. After the flip completes, answers
        /// are re-enabled first and the clock starts second.
        /// </summary>
        public virtual IObservable<Unit> ShowWithFlip(bool useVfx = false)
        {
            return PlayFlip(useVfx).DoOnCompleted(EnableEveryAnswer).DoOnCompleted(StartClock);
        }

        /// <summary>
        /// Plays the question sound and starts the header countdown together.
        /// </summary>
        private void StartClock()
        {
            questionWidget.PlaySound();
            headerWidget.StartClock();
        }

        /// <summary>
        /// Only configures the clock with the given time and the TimeUp callback. Counting begins
        /// later, in StartClock or UpdateTime.
        /// </summary>
        public virtual void FillQuestionData(Question question, int time, GameMode gameMode)
        {
            ShowCategory(question.Category, gameMode);
            questionWidget.SetQuestion(question.Statement, question.Answers, question.CorrectAnswer);
            headerWidget.SetupClock(time, TimeUp, subscriptions);
        }

        private void ShowCategory(Category category, GameMode gameMode)
        {
            headerWidget.ShowCategory(category, gameMode);
            // Streaks mode always uses its own character, whatever the category.
            var character = gameMode == GameMode.STREAKS
                ? characters.GetForStreaksMode()
                : characters.GetByCategory(category);
            // When no character is found, ShowCharacter is skipped, so the previously shown
            // character stays visible.
            character.Do(characters.ShowCharacter); 
        }

        /// <summary>
        /// Rebuilds the rating screen for an already answered question without configuring the
        /// clock or enabling answers.
        /// </summary>
        public virtual void ShowQuestionRateResumed(Question question, GameMode gameMode)
        {
            Show();
            ShowCategory(question.Category, gameMode);
            questionWidget.SetQuestion(question.Statement, question.Answers, question.CorrectAnswer);
            PlayRate();
        }


        public virtual IObservable<QuestionRate> ShowRate()
        {
            PlayRate();
            // Return presses the neutral button only while that Button component is enabled, so
            // the keyboard follows the same rule as a mouse click.
            ReturnAction = () =>
            {
                if (rateNeutralButton.enabled)
                    rateNeutralButton.onClick.Invoke();
            };
            // Each rate button maps its clicks to one QuestionRate value, and the merged stream
            // emits on every click from any of them. How many values to take is left to the
            // subscriber.
            return rateNeutralButton.OnClickAsObservable().Select(_ => QuestionRate.Neutral)
                .Merge(ratePositiveButton.OnClickAsObservable().Select(_ => QuestionRate.Positive))
                .Merge(rateNegativeButton.OnClickAsObservable().Select(_ => QuestionRate.Negative));
        }

        /// <summary>
        /// Hides any feedback, then reconfigures and immediately restarts the clock with the new
        /// time.
        /// </summary>
        public virtual void UpdateTime(int time)
        {
            feedbackWidget.HideFeedback();
            headerWidget.SetupClock(time, TimeUp, subscriptions);
            headerWidget.StartClock();
        }

        public virtual IObservable<Unit> PlayExtraTime()
        {
            return headerWidget.PlayExtraTime();
        }

        public PowerUpsWidgetNavigator GetPowerUpsWidgetView()
        {
            return powerUpsWidgetNavigator;
        }

        /// <summary>
        /// Marks the right answer, then shows a randomly chosen correct-feedback key. The returned
        /// stream comes from the feedback widget.
        /// </summary>
        public virtual IObservable<Unit> ShowCorrectFeedback(AnswerOrdinal correctAnswer)
        {
            questionWidget.SetAnswerCorrect(correctAnswer);
            return feedbackWidget.ShowCorrectFeedback(GuessFeedback.GetCorrect());
        }

        /// <summary>
        /// Both the right answer and the player's wrong pick are marked before the feedback
        /// appears.
        /// </summary>
        public virtual IObservable<Unit> ShowIncorrectFeedback(AnswerOrdinal correctAnswer, AnswerOrdinal guess)
        {
            questionWidget.SetAnswerCorrect(correctAnswer);
            questionWidget.SetAnswerIncorrect(guess);
            return feedbackWidget.ShowIncorrectFeedback(GuessFeedback.GetIncorrect());
        }

        public virtual void ShowDoubleGuessAnimation()
        {
            questionWidget.ShowDoubleGuessAnimation();
        }

        public virtual IObservable<Unit> ShowAnotherGuessFeedback()
        {
            questionWidget.ShowWrongGuessAnimation();
            return feedbackWidget.ShowSecondChanceFeedback("TID_try_again");
        }

        public virtual IObservable<Unit> ShowTimeUpFeedback()
        {
            return feedbackWidget.ShowTimeUpFeedback("TID_time_up");
        }

        public virtual void StopClock()
        {
            headerWidget.StopClock();
        }

        public void DisposeSubscriptions()
        {
            subscriptions.Dispose();
        }

        public virtual void SetButtonsInteractable(bool interactable)
        {
            questionWidget.SetButtonsInteractable(interactable);
        }

        /// <summary>
        /// The Animator is enabled before the trigger, because a disabled Animator would not play
        /// it.
        /// </summary>
        public virtual void ShowNotEnoughGold()
        {
            noMoreGoldAnimator.enabled = true;
            noMoreGoldAnimator.SetTrigger("nomoregold");
        }

        /// <summary>
        /// Fires "start" and returns a stream that emits once and completes on the first state
        /// update whose normalizedTime reaches 1, that is, when the current state has played
        /// through once.
        /// </summary>
        private IObservable<Unit> PlayStart()
        {
            questionAnimator.enabled = true;
            var trigger = questionAnimator.GetBehaviour<ObservableStateMachineTrigger>();
            questionAnimator.SetTrigger("start");
            return trigger.OnStateUpdateAsObservable()
                .First(info => info.StateInfo.normalizedTime >= 1f)
                .AsUnitObservable();
        }

        private void PlayRate()
        {
            // Any double-guess animation still open is closed before the rate animation plays.
            questionWidget.CloseDoubleGuessAnimation();
            questionAnimator.enabled = true;
            questionAnimator.SetTrigger("rate");
        }

        private IObservable<Unit> PlayFlip(bool playVfx)
        {
            // The skip effect is optional and runs alongside the flip; the returned stream tracks
            // only the Animator.
            if (playVfx)
                skipVfx.Show();
            questionAnimator.enabled = true;
            return questionAnimator.SetTriggerAndWaitCompletition("skip", 0.4f);
        }

        private void Guess(AnswerOrdinal playerGuess)
        {
            OnGuess(playerGuess);
        }

        /// <summary>
        /// Enables all four answer ordinals, clearing bombs or incorrect marks from a previous
        /// attempt as far as the widget's SetAnswerEnabled does.
        /// </summary>
        private void EnableEveryAnswer()
        {
            questionWidget.SetAnswerEnabled(AnswerOrdinal.First);
            questionWidget.SetAnswerEnabled(AnswerOrdinal.Second);
            questionWidget.SetAnswerEnabled(AnswerOrdinal.Third);
            questionWidget.SetAnswerEnabled(AnswerOrdinal.Fourth);
        }

        private void TimeUp()
        {
            // Answers are locked before OnTimeUp is raised, so no pick can come in after the
            // timeout.
            questionWidget.SetButtonsInteractable(false);
            OnTimeUp();
        }

        private void Update()
        {
            if(Input.GetKeyDown(KeyCode.Return))
            {
                ReturnAction();
                // Resetting after the call means a second Return does nothing until ShowRate arms
                // it again.
                ReturnAction = () => { };
            }
        }
    }

    /// <summary>
    /// Spine characters assigned in the Inspector, one per category plus the streaks character.
    /// </summary>
    [Serializable]
    internal class QuestionCharacters
    {
        [SerializeField] private SkeletonGraphic tina = default;
        [SerializeField] private SkeletonGraphic bonzo = default;
        [SerializeField] private SkeletonGraphic albert = default;
        [SerializeField] private SkeletonGraphic hector = default;
        [SerializeField] private SkeletonGraphic tito = default;
        [SerializeField] private SkeletonGraphic pop = default;
        [SerializeField] private SkeletonGraphic andy = default;

        public void ShowCharacter(SkeletonGraphic character)
        {
            // Everything is hidden first, so at most one character is visible after the call.
            HideAllCharacters();
            character.gameObject.SetActive(true);
        }

        private void HideAllCharacters()
        {
            // The six category characters are hidden through GetByCategory, which skips any that
            // are unassigned; the streaks character is hidden directly.
            GetByCategory(Category.Arts).Do(c => c.gameObject.SetActive(false));
            GetByCategory(Category.Sports).Do(c => c.gameObject.SetActive(false));
            GetByCategory(Category.Science).Do(c => c.gameObject.SetActive(false));
            GetByCategory(Category.History).Do(c => c.gameObject.SetActive(false));
            GetByCategory(Category.Geography).Do(c => c.gameObject.SetActive(false));
            GetByCategory(Category.Entertainment).Do(c => c.gameObject.SetActive(false));
            andy.gameObject.SetActive(false);
        }

        /// <summary>
        /// The match uses Equals. A category outside the six, or an unassigned field, gives Nothing
        /// instead of a null reference.
        /// </summary>
        public Maybe<SkeletonGraphic> GetByCategory(Category category)
        {
            SkeletonGraphic character = null;

            if (category.Equals(Category.Arts))
                character = tina;
            if (category.Equals(Category.Sports))
                character = bonzo;
            if (category.Equals(Category.Science))
                character = albert;
            if (category.Equals(Category.History))
                character = hector;
            if (category.Equals(Category.Geography))
                character = tito;
            if (category.Equals(Category.Entertainment))
                character = pop;

            // The Unity null check also treats a destroyed SkeletonGraphic as missing.
            return character != null ? character.ToMaybe() : Maybe<SkeletonGraphic>.Nothing;
        }

        public Maybe<SkeletonGraphic> GetForStreaksMode()
        {
            SkeletonGraphic character = andy;
            return character != null ? character.ToMaybe() : Maybe<SkeletonGraphic>.Nothing;
        }
    }

    /// <summary>
    /// Picks feedback keys at random from fixed lists, using one shared Random for every call.
    /// </summary>
    internal static class GuessFeedback
    {
        private static readonly Random random = new Random();

        private static readonly List<string> correctFeedbacks = new List<string>
        {
            "TID_answer_correct_001",
            "TID_answer_correct_002",
            "TID_answer_correct_003",
            "TID_answer_correct_004",
            "TID_answer_correct_005",
            "TID_answer_correct_006",
            "TID_answer_correct_007",
            "TID_answer_correct_008",
            "TID_answer_correct_009",
        };

        private static readonly List<string> incorrectFeedbacks = new List<string>
        {
            "TID_answer_incorrect_001",
            "TID_answer_incorrect_002",
            "TID_answer_incorrect_003"
        };

        public static string GetCorrect()
        {
            return GetRandomFeedback(correctFeedbacks);
        }

        public static string GetIncorrect()
        {
            return GetRandomFeedback(incorrectFeedbacks);
        }

        private static string GetRandomFeedback(ICollection<string> feedbacks)
        {
            // random.Next(Count) yields 0 to Count-1. For the nine correct keys that is an index
            // from 0 to 8, so each key is equally likely.
            return feedbacks.ElementAt(random.Next(feedbacks.Count));
        }
    }
}
