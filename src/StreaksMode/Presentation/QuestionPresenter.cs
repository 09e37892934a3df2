/*
 * Runs one streaks-mode round: shows questions with a 20-second clock, reacts to guesses and
 * time-outs, and ends the round in victory or loss. Present stores the challenge, starts the
 * interstitial cycle, shows the first question and wires the view events. Each guess or time-out
 * first disposes the pending steps held in the shared subscriptions disposer, then queues the next
 * step there. Correct answers continue until the streak reaches the goal, and then the guesses are
 * sent and the main presenter shows the stage result. A wrong answer or a time-out offers another
 * chance; declining it sends the guesses, records metrics, takes a life, shows an interstitial and
 * opens the try-again modal.
 */
using System;
using Garvotor.Fenix.AnotherChance.Core.Actions;
using Garvotor.Fenix.AnotherChance.Presentation;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Inventory.Presentation;
using Garvotor.Fenix.Loader.Presentation;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Minishop.Presentation;
using Garvotor.Fenix.PowerUps;
using Garvotor.Fenix.PowerUps.Actions;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Fenix.Shared.Presentation;
using Garvotor.Fenix.Shared.Presentation.Widgets;
using Garvotor.Fenix.Shared.UnityDelivery.Ads;
using Garvotor.Fenix.Shared.UnityDelivery.View;
using Garvotor.Fenix.Shop.Presentation;
using Garvotor.Fenix.StreaksMode.Core.Actions;
using Garvotor.Fenix.StreaksMode.Core.Domain;
using Garvotor.Fenix.StreaksMode.UnityDelivery;
using Garvotor.Utilities.Rx;
using Functional.Maybe;
using UniRx;
using Result = Garvotor.Fenix.AnotherChance.Presentation.Result;

namespace Garvotor.Fenix.StreaksMode.Presentation
{
    public class QuestionPresenter : Hideable
    {
        /// <summary>
        /// Passed to the view as the clock length of every question in FillQuestionData.
        /// </summary>
        private const int SecondsToAnswer = 20;
        
        /// <summary>
        /// Assigned from outside; GoBackToMain and AdvanceStageInMain call it, so it has to be set
        /// before a round can end.
        /// </summary>
        public StreaksMainPresenter streaksMainPresenter;

        /// <summary>
        /// Built lazily; the callback in GetTryAgainModal wires its play and close events and
        /// creates the minishop presenter.
        /// </summary>
        private readonly LazyInit<UnityStreaksModeTryAgainModal> tryAgainModal;
        private readonly Func<AnswerOrdinal, Guess.Result> guess;
        private readonly Action timeUp;
        private readonly Func<IObservable<StageState>> sendGuesses;
        private readonly Func<IObservable<Game>> startGame;
        private readonly Func<Maybe<Question>> getCurrentQuestion;
        private readonly Func<int> getCurrentStreak;
        private readonly Func<int> getCurrentGoal;
        private readonly LazyInit<UnityQuestionView> view;
        private readonly ShopPopupPresenter shopPopupPresenter;
        private readonly GetAnotherChancePrice getAnotherChancePrice;
        private readonly CyclicInterstitialStrategy cyclicInterstitialStrategy;
        private readonly InterstitialService interstitialService;
        private readonly AnotherChancePresenter anotherChancePresenter;
        private readonly HasEnoughLives hasEnoughLives;
        private readonly OutOfLivesPresenter outOfLivesPresenter;
        private readonly FeatureChecker featureChecker;
        private readonly Metrics metrics;
        private readonly AddCrowns addCrowns;
        private readonly LoaderView loader;
        private readonly SubstractCurrency substractCurrency;
        private readonly PowerUpsWidgetPresenterFactory powerUpsWidgetPresenterFactory;
        private readonly MinishopWidgetPresenterFactory minishopPresenterFactory;
        /// <summary>
        /// Holds every pending asynchronous step (animations, guess uploads, ads). Guess, TimeUp,
        /// OnSecondChanceUsed and Hide dispose it to cancel whatever is still in flight.
        /// </summary>
        private readonly Disposer subscriptions;
        private readonly Action resetAnotherChanceUses;
        private readonly Func<Question, GameMode, string, Maybe<BombedAnswers>> bomb;
        private readonly Func<int> getBombCost;
        /// <summary>
        /// Arguments are stage, current streak and amount to pay, as built in
        /// ShowAnotherChanceIfAvailable.
        /// </summary>
        private readonly Func<int, int, int, bool> tryToUseAnotherChance;

        /// <summary>
        /// Null until GetView first runs; DisableInteraction, Hide and the listener methods call
        /// GetView before using it.
        /// </summary>
        private PowerUpsWidgetPresenter powerUpsWidgetPresenter;
        /// <summary>
        /// Replaced by SetChallenge with the server's version after a loss, so the try-again flow
        /// re-presents the updated challenge.
        /// </summary>
        private Challenge challenge;
        /// <summary>
        /// Null until GetTryAgainModal first builds the modal; ToggleMinishop calls
        /// GetTryAgainModal before using it.
        /// </summary>
        private MinishopWidgetPresenter minishopPresenter;
        /// <summary>
        /// Reset to a no-op by Present. HandleNotEnoughCurrency points it at ShowShopPopup so the
        /// shop opens when the round is lost, and ShowShopPopup resets it again.
        /// </summary>
        public Action OnGameLost;

        /// <summary>
        /// An instance built this way has every dependency null; only members a subclass overrides
        /// avoid touching them.
        /// </summary>
        protected QuestionPresenter()
        {
        }

        public QuestionPresenter(LazyInit<UnityQuestionView> view, LazyInit<UnityStreaksModeTryAgainModal> tryAgainModal, ShopPopupPresenter shopPopupPresenter,
            SendGuesses sendGuessesAction, StartGame startGameAction, Guess guessAction, TimeUp timeUpAction, GetCurrentQuestion getCurrentQuestionAction,
            GetCurrentStreak getCurrentStreakAction, GetCurrentGoal getCurrentGoalAction, BombPowerUp bombPowerUpAction,
            GetAnotherChancePrice getAnotherChancePrice, TryToUseAnotherChance tryToUseAnotherChanceAction, HasEnoughLives hasEnoughLives,
            SubstractCurrency substractCurrencyAction,
            AnotherChanceUsesRepository anotherChanceUsesRepository,
            PowerUpsWidgetPresenterFactory powerUpsWidgetPresenterFactory, MinishopWidgetPresenterFactory minishopWidgetPresenterFactory,
            CyclicInterstitialStrategy cyclicInterstitialStrategy, InterstitialService interstitialService,
            AnotherChancePresenter anotherChancePresenter, OutOfLivesPresenter outOfLivesPresenter, FeatureChecker featureChecker, Metrics theMetrics,
            AddCrowns addCrowns, LoaderView loader)
        {
            // Each action object is reduced to a delegate; sendGuesses and startGame also show the
            // loader while their observable runs.
            guess = guessAction.Execute;
            timeUp = timeUpAction.Execute;
            sendGuesses = () => sendGuessesAction.Execute().ShowLoading(loader);
            startGame = () => startGameAction.Execute().ShowLoading(loader);
            getCurrentStreak = getCurrentStreakAction.Execute;
            getCurrentGoal = getCurrentGoalAction.Execute;
            getCurrentQuestion = getCurrentQuestionAction.Execute;
            this.view = view;
            this.tryAgainModal = tryAgainModal;
            this.shopPopupPresenter = shopPopupPresenter;
            this.getAnotherChancePrice = getAnotherChancePrice;
            this.hasEnoughLives = hasEnoughLives;
            this.outOfLivesPresenter = outOfLivesPresenter;
            this.featureChecker = featureChecker;
            this.cyclicInterstitialStrategy = cyclicInterstitialStrategy;
            this.interstitialService = interstitialService;
            this.anotherChancePresenter = anotherChancePresenter;
            this.addCrowns = addCrowns;
            this.loader = loader;
            minishopPresenterFactory = minishopWidgetPresenterFactory;
            resetAnotherChanceUses = anotherChanceUsesRepository.Reset;
            substractCurrency = substractCurrencyAction;
            this.powerUpsWidgetPresenterFactory = powerUpsWidgetPresenterFactory;
            tryToUseAnotherChance = tryToUseAnotherChanceAction.Execute;
            bomb = bombPowerUpAction.Execute;
            metrics = theMetrics;
            subscriptions = Disposer.Create();
        }

        /// <summary>
        /// Every view access goes through here, so the power-ups widget presenter exists before
        /// FillQuestionData, DisableInteraction or the listener methods use it.
        /// </summary>
        private UnityQuestionView GetView()
        {
            UnityQuestionView theView = view.Get();
            if (powerUpsWidgetPresenter == null)
                powerUpsWidgetPresenter = CreatePowerUpsWidgetPresenter(theView);
            return theView;
        }

        private PowerUpsWidgetPresenter CreatePowerUpsWidgetPresenter(UnityQuestionView questionView)
        {
            return powerUpsWidgetPresenterFactory.Create(questionView.GetPowerUpsWidgetView());
        }

        /// <summary>
        /// If there is no current question, nothing is shown but the listeners are still added.
        /// </summary>
        public virtual void Present(Challenge theChallenge)
        {
            challenge = theChallenge;
            OnGameLost = () => { };
            cyclicInterstitialStrategy.Start(5);
            getCurrentQuestion().Do(ShowFirstQuestion);
            AddListeners();
        }

        private void ShowFirstQuestion(Question question)
        {
            GetView().ShowInitialQuestion();
            FillQuestionData(question);
        }

        /// <summary>
        /// Refreshes the streak progress and the power-ups widget along with each question, so a
        /// bomb used on the previous question is offered again.
        /// </summary>
        private void FillQuestionData(Question question)
        {
            GetView().FillQuestionData(question, SecondsToAnswer, GameMode.STREAKS);
            GetView().ShowStreakProgress(getCurrentStreak(), getCurrentGoal());
            powerUpsWidgetPresenter.PresentForStreaksMode();
        }

        /// <summary>
        /// Waits for the interstitial strategy to emit before moving on. When the local question
        /// queue is empty, it fetches more through RetrieveMoreQuestions instead of showing one.
        /// </summary>
        public virtual void ContinueToNextQuestion()
        {
            IDisposable disposable = cyclicInterstitialStrategy.Advance().Subscribe(_ =>
            {
                getCurrentQuestion()
                    .Do(ShowAnotherQuestion)
                    .DoWhenAbsent(RetrieveMoreQuestions);
            });
            subscriptions.Add(disposable);
        }

        private void ShowAnotherQuestion(Question question)
        {
            // FillQuestionData runs when the flip observable emits, so the new data appears after
            // the flip animation starts.
            IDisposable disposable = GetView().ShowWithFlip(false).Do(_ => { FillQuestionData(question); }).Subscribe();
            subscriptions.Add(disposable);
        }

        /// <summary>
        /// If the server still reports the stage in progress, ContinueToNextQuestion is retried
        /// with the new questions. Otherwise the round goes straight to the loss path, with no
        /// another-chance offer.
        /// </summary>
        private void RetrieveMoreQuestions()
        {
            IDisposable disposable = sendGuesses().Subscribe(stageState =>
            {
                if (stageState.IsInProgress)
                {
                    ContinueToNextQuestion();
                }
                else
                {
                    OnAnotherChanceOfferDismissed();
                }
            });
            subscriptions.Add(disposable);
        }

        /// <summary>
        /// Disposing the pending steps and view subscriptions and stopping the clock come first, so
        /// a late time-out cannot run after a guess. Buttons and power-ups are disabled before the
        /// guess is evaluated.
        /// </summary>
        public void Guess(AnswerOrdinal playerGuess)
        {
            subscriptions.Dispose();
            GetView().DisposeSubscriptions();
            GetView().StopClock();
            DisableInteraction();
            Guess.Result result = guess(playerGuess);
            HandleGuessResult(playerGuess, result);
        }

        private void HandleGuessResult(AnswerOrdinal playerGuess, Guess.Result result)
        {
            // Added to the freshly cleared disposer, so Hide or a later reset can cancel the
            // feedback animation and what follows it.
            IDisposable disposable = result.IsCorrect ? HandleCorrectGuess(result) : HandleIncorrectGuess(playerGuess, result);
            subscriptions.Add(disposable);
        }

        private IDisposable HandleCorrectGuess(Guess.Result result)
        {
            return GetView()
                .ShowCorrectFeedback(result.CorrectAnswer)
                .Subscribe(_ => OnRightQuestionAnswered());
        }

        private IDisposable HandleIncorrectGuess(AnswerOrdinal playerGuess, Guess.Result result)
        {
            return GetView()
                .ShowIncorrectFeedback(result.CorrectAnswer, playerGuess)
                .Subscribe(_ => ShowAnotherChanceIfAvailable());
        }

        /// <summary>
        /// Unlike Guess, it neither stops the clock nor disposes the view subscriptions; it only
        /// records the time-out and shows its feedback.
        /// </summary>
        public void TimeUp()
        {
            subscriptions.Dispose();
            DisableInteraction();
            timeUp();
            IDisposable disposable = GetView()
                .ShowTimeUpFeedback()
                .Subscribe(_ => ShowAnotherChanceIfAvailable());
            subscriptions.Add(disposable);
        }

        private void ShowAnotherChanceIfAvailable()
        {
            // The closure reads the challenge field and the streak when the presenter invokes it,
            // not when it is created.
            Func<int, bool> tryToRechargeUsingMoney = amountToPay => tryToUseAnotherChance(challenge.CurrentStage, getCurrentStreak(), amountToPay);
            // Any result other than Used, declining included, is handled as a loss.
            IDisposable disposable = anotherChancePresenter.Present(Metrics.Placement.StreaksMode, tryToRechargeUsingMoney,
                ShowShopPopup, true).Subscribe(result =>
            {
                if (result == Result.Used)
                {
                    OnSecondChanceUsed();
                }
                else
                {
                    OnAnotherChanceOfferDismissed();
                }
            });
            subscriptions.Add(disposable);
        }

        /// <summary>
        /// Order matters: another-chance uses are reset for the next round, the guesses are sent,
        /// and the challenge is updated from the response before the end metrics read it. A life is
        /// then taken, and the try-again modal opens only after the interstitial observable emits,
        /// through SelectMany.
        /// </summary>
        public virtual void OnAnotherChanceOfferDismissed()
        {
            resetAnotherChanceUses();
            IDisposable disposable = sendGuesses()
                .Do(SetChallenge)
                .Do(_ => SendEndMetrics())
                .Do(_ => SubstractOneLife())
                .SelectMany(_ => interstitialService.Show())
                .Do(_ => ShowTryAgainPopup())
                .Subscribe();
            subscriptions.Add(disposable);
        }

        private void SubstractOneLife()
        {
            // Each lost round costs one life.
            const int lifeCost = 1;
            substractCurrency.Execute(Currency.Lives, lifeCost, SubstractedAt.StreaksModeLose);
        }

        /// <summary>
        /// Completion metrics are recorded with the stored challenge before the server responds.
        /// </summary>
        private void SendVictoryGuesses()
        {
            SendStageCompletedMetrics(challenge);
            IDisposable disposable = sendGuesses().Subscribe(OnFinalGuessesResponse);
            subscriptions.Add(disposable);
        }

        /// <summary>
        /// An unlocked stage moves the main screen forward and then pays the crown reward;
        /// otherwise the player returns to the main screen with the returned challenge. An empty
        /// challenge does neither.
        /// </summary>
        private void OnFinalGuessesResponse(StageState stageState)
        {
            if (stageState.StageUnlocked)
                stageState.Challenge.Do(AdvanceStageInMain)
                    .Do(AddCrownsReward);
            else
                stageState.Challenge.Do(GoBackToMain);
        }

        private void AddCrownsReward(Challenge challenge)
        {
            // The parameter shadows the challenge field, so the returned challenge is read. With
            // CurrentStage 3, this reads Stages[2], the element before CurrentStage.
            int reward = challenge.Stages[challenge.CurrentStage - 1].Reward;
            addCrowns.Execute(AddCrowns.Concept.StreakMode, reward);
        }

        private void GoBackToMain(Challenge theChallenge)
        {
            streaksMainPresenter.Present(theChallenge);
            Hide();
        }

        private void AdvanceStageInMain(Challenge theChallenge)
        {
            streaksMainPresenter.PresentAfterCompletingStage(theChallenge);
            Hide();
        }

        private void SendStageCompletedMetrics(Challenge theChallenge)
        {
            metrics.CompleteStreaksModeGame(getCurrentStreak(), getCurrentGoal(), theChallenge.CurrentStage, theChallenge.CurrentStageReward);
        }

        private void SetChallenge(StageState stageState)
        {
            stageState.Challenge.Do(updatedChallenge => challenge = updatedChallenge);
        }

        private void OnRightQuestionAnswered()
        {
            // The round ends only when the streak equals the goal exactly; with goal 10, the tenth
            // correct answer ends it and the ninth continues.
            bool gameEnded = getCurrentGoal() == getCurrentStreak();
            if (gameEnded)
                SendVictoryGuesses();
            else
                ContinueToNextQuestion();
        }

        /// <summary>
        /// OnGameLost runs last, so a shop popup queued by a failed bomb opens over the modal.
        /// </summary>
        private void ShowTryAgainPopup()
        {
            GetTryAgainModal().Show(getCurrentStreak(), getCurrentGoal());
            ToggleMinishop();
            OnGameLost();
        }

        private void SendEndMetrics()
        {
            metrics.EndStreaksModeGame(getCurrentStreak(), getCurrentGoal(), challenge.CurrentStage);
        }

        private void ToggleMinishop()
        {
            // The modal's minishop slot follows the feature flag; the minishop presenter exists
            // because GetTryAgainModal has just been called.
            bool isMiniShopEnabled = featureChecker.IsMiniShopEnabled();
            GetTryAgainModal().TogglePowerUpsMinishop(isMiniShopEnabled);
            if (isMiniShopEnabled) minishopPresenter.PresentForStreaksMode();
        }

        public void OnTryAgainPopupClosed()
        {
            GetTryAgainModal().Hide();
            GoBackToMain(challenge);
        }

        public void OnTryAgainPopupPlayPressed()
        {
            // With lives, listeners are removed before Present adds them again, so handlers are
            // not attached twice. Without lives, the out-of-lives screen opens and the modal stays
            // up.
            if (hasEnoughLives.Execute())
            {
                GetTryAgainModal().Hide();
                RemoveListeners();
                IDisposable disposable = startGame().Subscribe(_ =>
                {
                    Present(challenge);
                });
                subscriptions.Add(disposable);
            }
            else
            {
                outOfLivesPresenter.Present(OutOfLivesReferral.StreaksMode);
            }
        }

        public void OnSecondChanceUsed()
        {
            // Clears the pending steps left from the offer before showing the next question.
            subscriptions.Dispose();
            ContinueToNextQuestion();
        }

        public void Bomb()
        {
            // With no current question, the bomb does nothing.
            Maybe<Question> currentQuestion = getCurrentQuestion();
            currentQuestion.Do(BombQuestion);
        }

        private void BombQuestion(Question currentQuestion)
        {
            // An empty result from the bomb action leads to HandleNotEnoughCurrency. After a bomb,
            // the widget is refreshed and single-mode power-ups are disabled until the next
            // question's FillQuestionData.
            bomb(currentQuestion, GameMode.STREAKS, null)
                .Do(GetView().BombAnswers)
                .Do(_ => powerUpsWidgetPresenter.PresentForStreaksMode())
                .Do(_ => powerUpsWidgetPresenter.DisableSingleModePowerUps())
                .DoWhenAbsent(HandleNotEnoughCurrency);
        }
        
        private void HandleNotEnoughCurrency()
        {
            // Shows the message now and defers the shop popup until the round is lost.
            GetView().ShowNotEnoughGold();
            OnGameLost = ShowShopPopup;
        }

        private void ShowShopPopup()
        {
            // The shop opens only when enabled, but OnGameLost is cleared either way so the popup
            // is not shown twice.
            if (featureChecker.IsShopEnabled())
                shopPopupPresenter.Present(ShopLocation.StreaksMode, false, true);
            OnGameLost = () => { };
        }

        private void DisableInteraction()
        {
            GetView().SetButtonsInteractable(false);
            powerUpsWidgetPresenter.DisableSingleModePowerUps();
        }

        public void Hide()
        {
            // Checks instantiation first because GetView and GetTryAgainModal would otherwise
            // build the view or modal just to hide it.
            if (view.IsInstantiated())
            {
                GetView().Hide();
                powerUpsWidgetPresenter.Hide();
                RemoveListeners();
            }

            if (tryAgainModal.IsInstantiated())
                GetTryAgainModal().Hide();
            subscriptions.Dispose();
        }

        public Type GetViewType()
        {
            return typeof(UnityQuestionView);
        }

        /// <summary>
        /// Detaches the same three handlers that AddListeners attaches, each Present call adding
        /// them again.
        /// </summary>
        private void RemoveListeners()
        {
            GetView().OnGuess -= Guess;
            GetView().OnTimeUp -= TimeUp;
            powerUpsWidgetPresenter.OnBombPowerUp -= Bomb;
        }

        private void AddListeners()
        {
            GetView().OnGuess += Guess;
            GetView().OnTimeUp += TimeUp;
            powerUpsWidgetPresenter.OnBombPowerUp += Bomb;
        }

        public virtual StreaksModeTryAgainModal GetTryAgainModal()
        {
            // The callback wires play and close to this presenter and builds the minishop
            // presenter from the modal's own view.
            return tryAgainModal.Get(modal =>
            {
                modal.OnPlay += OnTryAgainPopupPlayPressed;
                modal.OnClose += OnTryAgainPopupClosed;
                minishopPresenter = minishopPresenterFactory.Create(modal.GetMinishopView());
            });
        }
    }
}
