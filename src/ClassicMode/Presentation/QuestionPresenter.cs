/*
 * Drives the classic-mode question screen for one game step: it shows a question, turns the
 * player's guess, a time-out or a power-up into calls on the game actions, and moves the screen on
 * to rating the question. Game ids, step type, the current question and a QuestionState are stored
 * by the Present* entry points and read by every later handler. Present wires the view and
 * power-up widget events, so guesses and power-ups arrive as callbacks. Every Rx subscription goes
 * into one Disposer, and Hide disposes it. After a guess or time-out, TransitionToRate shows the
 * rating prompt, may offer another chance, and RateQuestion fetches the next step and hands it to
 * the navigator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.ClassicMode.Core;
using Garvotor.Fenix.ClassicMode.Core.Actions;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.ClassicMode.Presentation.Navigation;
using Garvotor.Fenix.ClassicMode.UnityDelivery.Modals;
using Garvotor.Fenix.Shared.Presentation.Widgets;
using Garvotor.Fenix.AnotherChance.Presentation;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Actions.Messages;
using Garvotor.Fenix.Loader.Presentation;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.PowerUps;
using Garvotor.Fenix.PowerUps.Actions;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Fenix.Shared.Presentation;
using Garvotor.Fenix.Shared.UnityDelivery.View;
using Garvotor.Fenix.Tutorial.Presentation.Events;
using Garvotor.Utilities.Rx;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.ClassicMode.Presentation {
    public class QuestionPresenter : Hideable
    {
        private readonly LazyInit<UnityQuestionView> view;
        private readonly LazyInit<ExtraTimePopup> extraTimePopup;
        private readonly PowerUpsWidgetPresenterFactory powerUpsWidgetPresenterFactory;
        private readonly AnotherChancePresenter anotherChancePresenter;
        private readonly TryToUseAnotherChance tryToUseAnotherChance;
        private readonly ClassicQuestionNavigator navigator;
        private readonly FeatureChecker featureChecker;

        /// <summary>
        /// Holds every subscription this presenter creates so that Hide can end them together.
        /// </summary>
        private readonly Disposer subscriptions = Disposer.Create();
        private Question currentQuestion;
        private long gameId;
        /// <summary>
        /// Game id, step type and current question are set by the Present* methods and passed
        /// unchanged to each game action call.
        /// </summary>
        private string stepType;

        private readonly Func<long, Question, AnswerOrdinal, string, GuessResult> guess;
        private readonly Func<long, QuestionRate, bool, IObservable<GameAdvanced>> getNextStep;
        private readonly Func<int> startGuessing;
        private readonly Action<long, Question, string> timeUp;
        private readonly Func<SubstractReceipt> canBuyExtraTime;
        private readonly Func<Question, GameMode, string, Maybe<BombedAnswers>> bombPowerUp;
        private readonly Func<QuestionGroup, GameMode, string, Maybe<Question>> skipPowerUp;
        private readonly Func<Category, string, int> extraTime;
        private readonly Func<Category, GameMode, string, bool> doubleGuessPowerUp;
        /// <summary>
        /// Runs when TransitionToRate starts the rating phase; HandleNotEnoughCurrency points it at
        /// PresentShopPopUp, and PresentShopPopUp sets it back to a no-op.
        /// </summary>
        public Action OnGameFinished = () => {};

        private readonly Func<PowerUpsStock> getPowerUpsStock;
        /// <summary>
        /// Created lazily by GetView, so it is null until the view has been fetched once.
        /// </summary>
        private PowerUpsWidgetPresenter powerUpsWidgetPresenter;
        /// <summary>
        /// True only while the current group still has an unused second-chance question; cleared
        /// when that question is shown.
        /// </summary>
        private bool anotherChanceAvailable;
        private QuestionState questionState;
        /// <summary>
        /// The live rating prompt subscription, kept apart so PresentAnotherChanceQuestion can
        /// cancel the pending rating before showing the second question.
        /// </summary>
        private IDisposable rateSubscription;
        private Metrics metrics;
        private readonly TutorialEventPublisher tutorialEventPublisher;

        protected QuestionPresenter() { }

        public QuestionPresenter(
            GetNextStep getNextStepAction,
            StartGuessing startGuessingAction,
            Guess guessAction,
            TimeUp timeUpAction,
            BombPowerUp bombPowerUpAction,
            CanBuyExtraTime canBuyExtraTimeAction,
            ExtraTimePowerUp extraTimePowerUpAction,
            SkipQuestionPowerUp skipQuestionPowerUp,
            DoubleGuess doubleGuess,
            LazyInit<UnityQuestionView> view,
            LazyInit<ExtraTimePopup> extraTimePopup,
            PowerUpsWidgetPresenterFactory powerUpsWidgetPresenterFactory,
            LoaderView loader,
            AnotherChancePresenter anotherChancePresenter,
            TryToUseAnotherChance tryToUseAnotherChance,
            ClassicQuestionNavigator navigator,
            FeatureChecker featureChecker,
            TutorialEventPublisher tutorialEventPublisher,
            Metrics theMetrics)
        {
            this.guess = guessAction.Execute;
            // Wraps the next-step call so the loader is shown while it runs; the loader is
            // captured only by this lambda and not stored.
            this.getNextStep = (gameId, rate, isCorrect) => getNextStepAction.Execute(gameId, rate, isCorrect).ShowLoading(loader);
            this.startGuessing = startGuessingAction.Execute;
            this.timeUp = timeUpAction.Execute;
            this.bombPowerUp = bombPowerUpAction.Execute;
            this.skipPowerUp = skipQuestionPowerUp.Execute;
            this.doubleGuessPowerUp = doubleGuess.Execute;
            this.extraTime = extraTimePowerUpAction.Execute;
            this.metrics = theMetrics;
            this.canBuyExtraTime = canBuyExtraTimeAction.Execute;

            this.extraTimePopup = extraTimePopup;

            this.powerUpsWidgetPresenterFactory = powerUpsWidgetPresenterFactory;
            this.view = view;
            this.anotherChancePresenter = anotherChancePresenter;
            this.tryToUseAnotherChance = tryToUseAnotherChance;
            this.navigator = navigator;
            this.featureChecker = featureChecker;
            this.tutorialEventPublisher = tutorialEventPublisher;
        }

        /// <summary>
        /// Returns the lazily built view, creating the power-up widget presenter on first use; code
        /// that reads powerUpsWidgetPresenter relies on GetView having run at least once.
        /// </summary>
        private UnityQuestionView GetView()
        {
            var questionView = view.Get();
            if (powerUpsWidgetPresenter == null)
            {
                powerUpsWidgetPresenter = CreatePowerUpsWidgetPresenter(questionView);
            }

            return questionView;
        }

        private PowerUpsWidgetPresenter CreatePowerUpsWidgetPresenter(UnityQuestionView questionView)
        {
            return powerUpsWidgetPresenterFactory.Create(questionView.GetPowerUpsWidgetView());
        }

        /// <summary>
        /// Entry point for a fresh question: resets the state from the group and records whether a
        /// second-chance question exists.
        /// </summary>
        public virtual void PresentDefaultQuestion(QuestionGroup aQuestionGroup, long aGameId, string aStepType) {
            questionState = QuestionState.Default(aQuestionGroup);
            currentQuestion = aQuestionGroup.DefaultQuestion;
            anotherChanceAvailable = aQuestionGroup.SecondChanceQuestion.HasValue;
            gameId = aGameId;
            stepType = aStepType;
            Present();
        }

        public virtual void PresentAnotherChanceQuestion() {
            // Stops the rating prompt that TransitionToRate subscribed, since the player answers
            // the second question instead of rating the first.
            rateSubscription.Dispose();
            anotherChanceAvailable = false;
            questionState.AnotherChance();
            currentQuestion = questionState.QuestionGroup.SecondChanceQuestion.Value;
            questionState.EnableAllAnswers();
            Present();
        }

        /// <summary>
        /// Listeners are removed before being added, so presenting again (for example the
        /// second-chance question) does not attach each handler twice.
        /// </summary>
        private void Present() {
            RemoveListeners();
            AddListeners();
            GetView().ShowInitialQuestion();
            FillQuestionData();
        }
        
        private void FillQuestionData() {
            // The int returned by startGuessing is passed to the view along with the question.
            GetView().FillQuestionData(currentQuestion, startGuessing(), GameMode.CLASSIC);
            GetView().SetCategoryTitle(currentQuestion.Category);
            powerUpsWidgetPresenter.PresentForClassicMode(questionState.PowerUps);
        }
        
        /// <summary>
        /// Shows a replacement question from the skip power-up: all four answers are reset to
        /// enabled in both state and view, and question data is filled only once the flip animation
        /// emits.
        /// </summary>
        protected virtual void PresentAdditionalQuestion(Question question) {
            currentQuestion = question;
            questionState.EnableAllAnswers();
            var answerStates = new Dictionary<AnswerOrdinal, AnswerState> {
                {AnswerOrdinal.First, AnswerState.Enabled},
                {AnswerOrdinal.Second, AnswerState.Enabled},
                {AnswerOrdinal.Third, AnswerState.Enabled},
                {AnswerOrdinal.Fourth, AnswerState.Enabled}
            };
            GetView().SetAnswersStates(answerStates);

            var disposable = GetView().ShowWithFlip()
                .Do(_ => FillQuestionData())
                .Subscribe();
            subscriptions.Add(disposable);
        }

        /// <summary>
        /// Entry point for resuming directly at the rating step of an already answered question;
        /// power-ups are disabled and the rating prompt is wired to RateQuestion.
        /// </summary>
        public virtual void PresentQuestionRate(Question aQuestion, string aStepType, long aGameId, bool isCorrectGuess) {
            currentQuestion = aQuestion;
            gameId = aGameId;
            stepType = aStepType;

            GetView().ShowQuestionRateResumed(currentQuestion, GameMode.CLASSIC);
            GetView().SetCategoryTitle(currentQuestion.Category);
            powerUpsWidgetPresenter.DisableClassicModePowerUps();
            rateSubscription = GetView().ShowRate()
                .Subscribe(rate => { RateQuestion(rate, isCorrectGuess); });
            subscriptions.Add(rateSubscription);
        }

        /// <summary>
        /// Buttons and power-ups are locked before the guess action runs; the first matching result
        /// flag, checked in the order correct, incorrect, another guess, tutorial, picks the
        /// follow-up.
        /// </summary>
        public void Guess(AnswerOrdinal playerGuess) {
            GetView().SetButtonsInteractable(false);
            powerUpsWidgetPresenter.DisableClassicModePowerUps();
            var guessResult = guess(gameId, currentQuestion, playerGuess, stepType);
            IDisposable subscription = null;
            if (guessResult.IsCorrect) {
                subscription = AdvanceCorrect(GetView(), guessResult);
            }
            else if (guessResult.IsIncorrect) {
                subscription = AdvanceIncorrect(playerGuess, GetView(), guessResult);
            }
            else if (guessResult.IsAnotherGuess) {
                subscription = RetryAnswer(playerGuess, GetView());
            }
            else if (guessResult.IsTutorial) {
                subscription = GiveAsCorrect(playerGuess, GetView(), guessResult);
            }
            subscriptions.Add(subscription);
        }

        /// <summary>
        /// Another-guess result: the chosen answer is marked wrong in the state, and once the
        /// feedback is subscribed the view and widget are refreshed from that state so the player
        /// can answer again.
        /// </summary>
        private IDisposable RetryAnswer(AnswerOrdinal playerGuess, QuestionView questionView) {
            questionState.MarkIncorrectAnswer(playerGuess);
            return questionView.ShowAnotherGuessFeedback()
                .DoOnSubscribe(() => {
                    questionView.SetAnswersStates(questionState.Answers);
                    powerUpsWidgetPresenter.PresentForClassicMode(questionState.PowerUps);
                })
                .SubscribeToCompletion(() => { });
        }

        /// <summary>
        /// Correct result: after feedback, a tutorial GuessEvent is published, and when that
        /// completes the flow moves to rating as correct.
        /// </summary>
        private IDisposable AdvanceCorrect(QuestionView questionView, GuessResult guessResult) {
            questionView.StopClock();
            return questionView.ShowCorrectFeedback(guessResult.CorrectAnswer)
                .SelectMany(_ => DoPublish(new GuessEvent(guessResult.CorrectAnswer, true)))
                .SubscribeToCompletion(() => TransitionToRate(true));
        }

        private IDisposable AdvanceIncorrect(AnswerOrdinal playerGuess, QuestionView questionView, GuessResult guessResult) {
            questionView.StopClock();
            return questionView.ShowIncorrectFeedback(guessResult.CorrectAnswer, playerGuess)
                .SelectMany(_ => DoPublish(new GuessEvent(guessResult.CorrectAnswer, false)))
                .SubscribeToCompletion(() => TransitionToRate(false));
        }
        
        /// <summary>
        /// Tutorial result: shows the incorrect feedback but still moves to rating as correct,
        /// running TransitionToRate for each value the publish emits rather than on completion.
        /// </summary>
        private IDisposable GiveAsCorrect(AnswerOrdinal playerGuess, QuestionView questionView, GuessResult guessResult) {
            questionView.StopClock();
            return questionView.ShowIncorrectFeedback(guessResult.CorrectAnswer, playerGuess)
                .SelectMany(_ => DoPublish(new GuessEvent(guessResult.CorrectAnswer, false)))
                .Do(_ => TransitionToRate(true))
                .Subscribe();
        }

        /// <summary>
        /// Power-ups are disabled right away; the extra-time offer starts only after the time-up
        /// feedback completes.
        /// </summary>
        public void TimeUp() {
            powerUpsWidgetPresenter.DisableClassicModePowerUps();

            var disposable = GetView().ShowTimeUpFeedback()
                .SubscribeToCompletion(OfferExtraTime);
            subscriptions.Add(disposable);
        }

        /// <summary>
        /// On a present Maybe the bombed answers update state, view and widget in that order; an
        /// absent result means the purchase did not go through.
        /// </summary>
        public void UseBombPowerUp() {
            bombPowerUp(currentQuestion, GameMode.CLASSIC, stepType)
                .Do(questionState.BombAnswers)
                .Do(GetView().BombAnswers)
                .Do(_ => {
                    powerUpsWidgetPresenter.PresentForClassicMode(questionState.PowerUps);
                })
                .DoWhenAbsent(HandleNotEnoughCurrency);
        }

        /// <summary>
        /// A present result marks the state as skipped and then shows the returned question; absent
        /// goes to the not-enough-currency path.
        /// </summary>
        public void UseSkipPowerUp() {
            skipPowerUp(questionState.QuestionGroup, GameMode.CLASSIC, stepType)
                .Do(_ => questionState.Skip())
                .Do(PresentAdditionalQuestion)
                .DoWhenAbsent(HandleNotEnoughCurrency);
        }

        public void UseDoubleGuessPowerUp() {
            // The action returns false when the power-up could not be used, which is treated as
            // lacking currency.
            var hasUsedPowerUp = doubleGuessPowerUp(currentQuestion.Category, GameMode.CLASSIC, stepType);
            if (hasUsedPowerUp) {
                GetView().ShowDoubleGuessAnimation();
                questionState.DoubleGuess();
                GetView().SetAnswersStates(questionState.Answers);
                powerUpsWidgetPresenter.PresentForClassicMode(questionState.PowerUps);
            } else {
                HandleNotEnoughCurrency();
            }
        }

        /// <summary>
        /// The rating prompt is subscribed before OnGameFinished runs, so any shop popup queued by
        /// a failed purchase appears over it. A correct guess records nothing here; a wrong one
        /// either offers another chance or records the turn as finished.
        /// </summary>
        private void TransitionToRate(bool isCorrectGuess) {
            rateSubscription = GetView().ShowRate().Subscribe(rate => { RateQuestion(rate, isCorrectGuess); });
            subscriptions.Add(rateSubscription);
            OnGameFinished();
            if (!isCorrectGuess) {
                if (anotherChanceAvailable) {
                    ShowAnotherChance();
                }
                else {
                    metrics.TurnFinished(false);
                }
            }
        }

        /// <summary>
        /// Used shows the second-chance question; Dismissed records the finished turn; any other
        /// result does nothing here.
        /// </summary>
        private void ShowAnotherChance() {
            var result = anotherChancePresenter.Present(
                    Metrics.Placement.ClassicGame,
                    tryToUseAnotherChance.Execute,
                    PresentShopPopUp)
                .Subscribe(private_result => {
                    if (private_result == AnotherChance.Presentation.Result.Used) {
                        PresentAnotherChanceQuestion();
                    }
                    else if (private_result == AnotherChance.Presentation.Result.Dismissed) {
                        metrics.TurnFinished(false);
                    }
                });

            subscriptions.Add(result);
        }

        /// <summary>
        /// Opens the shop only when the feature is enabled, then clears OnGameFinished so the shop
        /// is offered once per failed purchase.
        /// </summary>
        private void PresentShopPopUp() {
            if (featureChecker.IsShopEnabled()) {
                navigator.GoToShopPopUp()
                    .Subscribe();
            }

            OnGameFinished = () => { };
        }

        /// <summary>
        /// Sends the rating and guess outcome to the next-step action and hands each GameAdvanced
        /// result to the navigator.
        /// </summary>
        private void RateQuestion(QuestionRate rate, bool isCorrectGuess) {
            var disposable = getNextStep(gameId, rate, isCorrectGuess)
                .Subscribe(gameAdvanced => { navigator.OnGameAdvanced(gameId, gameAdvanced); });
            subscriptions.Add(disposable);
        }
        
        /// <summary>
        /// With the popup disabled by the widget, time-up goes straight to rating; otherwise the
        /// popup's bool decides between extra time and ending the turn.
        /// </summary>
        private void OfferExtraTime() {
            if (!powerUpsWidgetPresenter.IsExtraTimePopUpEnabled()) {
                TimeUpAndTransitionToRate();
                return;
            }

            var disposable = ShowExtraTimePopup(canBuyExtraTime())
                .Subscribe(didBuy => {
                    if (didBuy) {
                        GiveExtraTime();
                    }
                    else {
                        TimeUpAndTransitionToRate();
                    }
                });
            subscriptions.Add(disposable);
        }

        /// <summary>
        /// State is updated first; after the animation emits, the view gets the value from the
        /// extra-time action and answers and power-ups are restored from state.
        /// </summary>
        private void GiveExtraTime() {
            questionState.ExtraTime();
            GetView().PlayExtraTime().Subscribe(_ => {
                GetView().UpdateTime(extraTime(currentQuestion.Category, stepType));
                GetView().SetAnswersStates(questionState.Answers);
                powerUpsWidgetPresenter.PresentForClassicMode(questionState.PowerUps);
            });
        }

        /// <summary>
        /// The time-out is first published to the tutorial as a wrong guess of the correct answer.
        /// If a handler reports true, the correct answer is guessed on the player's behalf and
        /// shown as correct; otherwise the time-up action runs and the flow moves to rating as
        /// incorrect.
        /// </summary>
        private void TimeUpAndTransitionToRate() {
            var disposable = DoPublish(new GuessEvent(currentQuestion.CorrectAnswer, false))
                .Do(handled => {
                    if (handled) {
                        var guessResult = guess(gameId, currentQuestion, currentQuestion.CorrectAnswer, stepType);
                        subscriptions.Add(AdvanceCorrect(GetView(), guessResult));
                    }
                    else {
                        timeUp(gameId, currentQuestion, stepType);
                        TransitionToRate(false);
                    }
                })
                .Subscribe();
            subscriptions.Add(disposable);
        }

        /// <summary>
        /// A receipt that did not succeed skips the popup and answers false, which ends the turn in
        /// OfferExtraTime.
        /// </summary>
        private IObservable<bool> ShowExtraTimePopup(SubstractReceipt substractReceipt) {
            return substractReceipt.Succeed()
                ? extraTimePopup.Get().Show(substractReceipt)
                : Observable.Return(false);
        }

        /// <summary>
        /// Besides the warning, this queues the shop popup to appear when the game next finishes.
        /// </summary>
        private void HandleNotEnoughCurrency() {
            GetView().ShowNotEnoughGold();
            OnGameFinished = PresentShopPopUp;
        }

        private IObservable<bool> DoPublish(TutorialEvent @event) {
            return tutorialEventPublisher.DoPublish(@event);
        }

        /// <summary>
        /// The view is only touched if already created, so hiding never builds it; subscriptions
        /// are disposed in either case.
        /// </summary>
        public virtual void Hide() {
            if (view.IsInstantiated()) {
                GetView().Hide();
                powerUpsWidgetPresenter.Hide();
                RemoveListeners();
            }

            subscriptions.Dispose();
        }

        public Type GetViewType() {
            return typeof(UnityQuestionView);
        }

        private void AddListeners() {
            GetView().OnGuess += Guess;
            GetView().OnTimeUp += TimeUp;
            powerUpsWidgetPresenter.OnBombPowerUp += UseBombPowerUp;
            powerUpsWidgetPresenter.OnDoubleGuessPowerUp += UseDoubleGuessPowerUp;
            powerUpsWidgetPresenter.OnSkipPowerUp += UseSkipPowerUp;
        }

        private void RemoveListeners() {
            GetView().OnGuess -= Guess;
            GetView().OnTimeUp -= TimeUp;
            powerUpsWidgetPresenter.OnBombPowerUp -= UseBombPowerUp;
            powerUpsWidgetPresenter.OnDoubleGuessPowerUp -= UseDoubleGuessPowerUp;
            powerUpsWidgetPresenter.OnSkipPowerUp -= UseSkipPowerUp;
        }
    }
}
