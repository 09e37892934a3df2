/*
 * Runs a battle question streak. Present stores the game, category and scores, wires the view and
 * power-up events, fetches the first question and starts a battle-wide timer. Each guess is
 * recorded at most once per question in answers; a correct guess raises playerScore and flips to
 * the next question, while a wrong answer, a time-up or a timer abort ends the streak. Ending a
 * streak offers another chance when enough battle time remains; otherwise Lose sends the recorded
 * guesses, may open the shop, deletes the pending guess, shows ads and returns to the board. All
 * Rx subscriptions collect in one Disposer that Hide disposes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.AnotherChance.Presentation;
using Garvotor.Fenix.BattleMode.Core.Actions;
using Garvotor.Fenix.BattleMode.Core.Actions.AntiCheat;
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.BattleMode.Core.Domain.Services;
using Garvotor.Fenix.Loader.Presentation;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.PowerUps;
using Garvotor.Fenix.PowerUps.Actions;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Fenix.Shared.Presentation;
using Garvotor.Fenix.Shared.Presentation.Widgets;
using Garvotor.Fenix.Shared.UnityDelivery.View;
using Garvotor.Fenix.Shop.Presentation;
using Garvotor.Utilities.Rx;
using Functional;
using Functional.Maybe;
using UniRx;
using UnityEngine;
using RxTimeSpan = System.TimeSpan;

namespace Garvotor.Fenix.BattleMode.Presentation
{
    public class QuestionPresenter : Hideable
    {
        /// <summary>
        /// A streak end offers another chance only while SecondsForBattleFinish exceeds this value,
        /// that is while the game has more than 25 seconds left.
        /// </summary>
        private const int SecondsToShowSecondChance = 20;
        /// <summary>
        /// Caps the per-question clock; SecondsToAnswerQuestion lowers it when the battle ends
        /// sooner.
        /// </summary>
        private const int MaxSecondsToAnswer = 20;

        private readonly LazyInit<UnityQuestionView> view;
        private readonly LoaderView loader;
        private readonly Disposer subscriptions = new Disposer();
        /// <summary>
        /// Starts as an empty Disposer so BeginBattleTimer can dispose it before any real timer
        /// exists.
        /// </summary>
        private IDisposable timerSubscription = new Disposer();
        private readonly List<BattleAnswer> answers = new List<BattleAnswer>();
        private readonly BattleQuestionNavigator navigator;
        private readonly FeatureChecker featureChecker;
        private readonly ShopPopupPresenter shopPopupPresenter;
        private readonly PowerUpsWidgetPresenterFactory powerUpsWidgetPresenterFactory;
        private readonly TryToUseAnotherChance tryToUseAnotherChance;
        private readonly AnotherChancePresenter anotherChancePresenter;
        private readonly BattleAdsService battleAdsService;
        private readonly SavePendingGuess savePendingGuess;
        private readonly DeletePendingGuess deletePendingGuess;
        private readonly Metrics metrics;
        private PowerUpsWidgetPresenter powerUpsWidgetPresenter;
        private readonly Func<Category, IObservable<Maybe<Question>>> findQuestion;
        private readonly Func<BattleGame, Category, List<BattleAnswer>, IObservable<BattleGame>> sendGuesses;
        private readonly Func<Question, GameMode, Maybe<BombedAnswers>> bombPowerUp;
        private BattleGame currentGame;
        private Question currentQuestion;
        private Category currentCategory;
        private int playerScore;
        private int opponentScore;
        /// <summary>
        /// Set when a bomb fails for lack of currency; PresentShopIfNecessary then opens the shop
        /// after the guesses are sent.
        /// </summary>
        private bool mustPresentShop;
        private int playerChancesBeforeGuess;

        public QuestionPresenter(LazyInit<UnityQuestionView> view, SendGuesses sendGuesses, LoaderView loader,
            FindQuestion findQuestion, BattleQuestionNavigator navigator, BombPowerUp bombPowerUpAction,
            FeatureChecker featureChecker, ShopPopupPresenter shopPopupPresenter,
            PowerUpsWidgetPresenterFactory powerUpsWidgetPresenterFactory,
            TryToUseAnotherChance tryToUseAnotherChance, AnotherChancePresenter anotherChancePresenter,
            Metrics metrics, BattleAdsService battleAdsService, SavePendingGuess savePendingGuess,
            DeletePendingGuess deletePendingGuess)
        {
            this.view = view;
            this.loader = loader;
            this.navigator = navigator;
            this.featureChecker = featureChecker;
            this.shopPopupPresenter = shopPopupPresenter;
            this.powerUpsWidgetPresenterFactory = powerUpsWidgetPresenterFactory;
            this.tryToUseAnotherChance = tryToUseAnotherChance;
            this.anotherChancePresenter = anotherChancePresenter;
            this.metrics = metrics;
            this.battleAdsService = battleAdsService;
            this.savePendingGuess = savePendingGuess;
            this.findQuestion = findQuestion.Execute;
            this.sendGuesses = sendGuesses.Execute;
            bombPowerUp = (question, gameMode) => bombPowerUpAction.Execute(question, gameMode);
            this.deletePendingGuess = deletePendingGuess;
        }

        private UnityQuestionView GetView()
        {
            var questionView = view.Get();
            // The power-ups widget presenter is created on the first view access, so every use of
            // powerUpsWidgetPresenter depends on GetView having run first.
            if (powerUpsWidgetPresenter == null) powerUpsWidgetPresenter = CreatePowerUpsWidgetPresenter(questionView);

            return questionView;
        }

        private PowerUpsWidgetPresenter CreatePowerUpsWidgetPresenter(UnityQuestionView questionView)
        {
            return powerUpsWidgetPresenterFactory.Create(questionView.GetPowerUpsWidgetView());
        }

        public void Present(BattleGame game, BattleProgress battleProgress, Category category)
        {
            currentGame = game;
            currentCategory = category;
            playerScore = battleProgress.GetPlayerTeamScore(category);
            opponentScore = battleProgress.GetOpponentTeamScore(category);
            playerChancesBeforeGuess = battleProgress.GetCurrentPlayerChances();
            mustPresentShop = false;
            AddListeners();
            GetView().Show();
            GetView().EnableBattleModeAssets(true);
            FindInitialQuestion();
            BeginBattleTimer(game.SecondsLeft());
        }

        private void BeginBattleTimer(int secondsLeft)
        {
            DateTime beginningTime = DateTime.UtcNow;
            // With secondsLeft 60, endTime is 62 s ahead and the view first shows 57. Abort fires
            // once the remaining time drops to 4, about 58 s after the start, when the view shows
            // -1.
            DateTime endTime = beginningTime + RxTimeSpan.FromSeconds(secondsLeft + 2);

            // Disposing the previous timer keeps a repeated Present from running two timers at
            // once.
            timerSubscription.Dispose();

            timerSubscription = Observable.EveryUpdate().Select(_ => (float) (endTime - DateTime.UtcNow).TotalSeconds)
                .Do(remainingSeconds => { GetView().ShowBattleTimer(remainingSeconds - 5); })
                .Where(remainingSeconds => remainingSeconds <= 4)
                .First()
                .Subscribe(_ => { Abort(); });

            subscriptions.Add(timerSubscription);
        }

        private void FindInitialQuestion()
        {
            var disposable = findQuestion.Invoke(currentCategory)
                .ShowLoading(loader)
                .Do(maybeQuestion =>
                {
                    // An absent question starts a new FindInitialQuestion call, which repeats
                    // until one is found. The Where below passes on only found questions, so a
                    // pending guess is saved only for them.
                    maybeQuestion.Do(ShowInitialQuestion)
                        .DoWhenAbsent(FindInitialQuestion);
                })
                .Where(maybeQuestion => maybeQuestion.HasValue)
                .Select(mayebeQuestion => mayebeQuestion.Value)
                .SelectMany(question => SavePendingGuess(question))
                .Subscribe();

            subscriptions.Add(disposable);
        }

        private void ShowInitialQuestion(Question battleQuestion)
        {
            currentQuestion = battleQuestion;
            GetView().ShowInitialQuestion();
            FillQuestionData();
        }

        private void ShowNextQuestion(Question question)
        {
            currentQuestion = question;

            // The flip animation runs first; the question data is filled and the pending guess
            // saved only once the flip emits.
            var disposable = GetView().ShowWithFlip(false)
                .Do(_ => { FillQuestionData(); })
                .SelectMany(_ => SavePendingGuess(currentQuestion))
                .Subscribe();

            subscriptions.Add(disposable);
        }

        private IObservable<Unit> SavePendingGuess(Question question)
        {
            return savePendingGuess.Execute(currentGame.Id, currentGame.BattleMatchMode, question.Category, question.Id);
        }

        private void FillQuestionData()
        {
            powerUpsWidgetPresenter.PresentForStreaksMode();
            GetView().FillQuestionData(currentQuestion, SecondsToAnswerQuestion(), GameMode.BATTLE);
            GetView().ShowBattleScore(playerScore, opponentScore);
        }

        private int SecondsToAnswerQuestion()
        {
            // With 12 seconds left in the game this gives min(20, 7) = 7; with 60 left it gives
            // 20.
            return Mathf.Min(MaxSecondsToAnswer, SecondsForBattleFinish());
        }

        private int SecondsForBattleFinish()
        {
            return currentGame.SecondsLeft() - 5;
        }

        private void Guess(AnswerOrdinal answer)
        {
            powerUpsWidgetPresenter.DisableSingleModePowerUps();
            AddAnswerToBattleAnswers(answer.ToIndex());

            if (currentQuestion.IsCorrect(answer))
                ShowCorrectFeedbackAndShowNextQuestion(answer);
            else
                ShowIncorrectFeedbackAndEndStreak(answer);
            StopQuestionTime();
        }

        private bool IsCurrentQuestionAlreadyAnswered()
        {
            return answers.Any(battleAnswer => battleAnswer.QuestionId == currentQuestion.Id);
        }

        private void AddAnswerToBattleAnswers(int answerIndex)
        {
            // Only the first answer per question id is kept, so later guesses, time-ups or aborts
            // on the same question add nothing.
            if (IsCurrentQuestionAlreadyAnswered())
                return;

            answers.Add(new BattleAnswer(currentQuestion.Id, answerIndex,
                currentQuestion.CorrectAnswer.ToIndex() == answerIndex));
        }

        private void RemoveAnswerFromBattleAnswers(long questionId)
        {
            // Removes at most the first entry with that id; with no match the list is unchanged.
            answers.FirstMaybe(item => item.QuestionId == questionId)
                .Do(a => { answers.Remove(a); });
        }

        private void ShowCorrectFeedbackAndShowNextQuestion(AnswerOrdinal answer)
        {
            playerScore++;

            // Zip waits for both the correct-answer feedback and the next question lookup; if the
            // lookup yields no question, nothing new is shown.
            var disposable = GetView().ShowCorrectFeedback(answer)
                .Zip(findQuestion.Invoke(currentCategory), (_, question) => question)
                .Do(question => question.Do(ShowNextQuestion))
                .Subscribe();

            subscriptions.Add(disposable);
        }

        private void ShowIncorrectFeedbackAndEndStreak(AnswerOrdinal answer)
        {
            var feedbackToShow = GetView().ShowIncorrectFeedback(currentQuestion.CorrectAnswer, answer);
            EndStreak(feedbackToShow);
        }

        private void TimeUp()
        {
            // A question that already has a recorded answer is left alone, so a time-up after a
            // guess does nothing.
            if (IsCurrentQuestionAlreadyAnswered())
                return;

            AddAnswerToBattleAnswers(-1);
            var feedbackToShow = GetView().ShowTimeUpFeedback();
            EndStreak(feedbackToShow);
        }

        private void Abort()
        {
            // Aborts when the current question is unanswered, or when the another-chance popup is
            // still open; in that second case the streak is ended through EndStreak even though
            // the player has not chosen yet.
            if (IsCurrentQuestionAlreadyAnswered() && !anotherChancePresenter.IsShowing())
                return;

            metrics.BattleQuestionAborted();
            StopQuestionTime();
            AddAnswerToBattleAnswers(-1);
            EndStreak(GetView().ShowTimeUpFeedback());
        }

        private void EndStreak(IObservable<Unit> feedbackToShow)
        {
            var disposable = feedbackToShow
                .SelectMany(_ => SecondsForBattleFinish() > SecondsToShowSecondChance ? ShowAnotherChance() : Lose())
                .Subscribe();

            subscriptions.Add(disposable);
        }

        private IObservable<Unit> ShowAnotherChance()
        {
            return anotherChancePresenter
                .Present(Metrics.Placement.BattleMode, tryToUseAnotherChance.Execute, PresentShop)
                .SelectMany(result => result == Result.Used ? UseAnotherChance() : Lose());
        }

        private IObservable<Unit> UseAnotherChance()
        {
            // The failed answer is dropped so it is not sent with the streak's guesses, and a new
            // question is fetched for the same category.
            RemoveAnswerFromBattleAnswers(currentQuestion.Id);

            return findQuestion.Invoke(currentCategory)
                .Do(question => question.Do(ShowNextQuestion)).AsUnitObservable();
        }

        private IObservable<Unit> Lose()
        {
            // Order matters here. Guesses are sent first, and a flagged shop must close before the
            // another-chance popup hides. Then the pending guess is deleted, ads are shown, the
            // timer is hidden and control returns to the board.
            var disposable = sendGuesses.Invoke(currentGame, currentCategory, answers)
                .SelectMany(_ => PresentShopIfNecessary())
                .Do(_ => { anotherChancePresenter.Hide(); })
                .SelectMany(_ => deletePendingGuess.Execute())
                .SelectMany(_ => ShowAds())
                .Do(_ => { GetView().HideBattleTimer(); })
                .Do(_ => { ReturnToBoard(); });
            return disposable;
        }

        private IObservable<Unit> ShowAds()
        {
            // For example, 3 chances read at Present pass 2 to the ads service.
            var chancesBeforeGuess = playerChancesBeforeGuess - 1;
            return battleAdsService.Show(chancesBeforeGuess, currentGame.ChancesByPlayer, currentGame.SecondsLeft());
        }

        private void ReturnToBoard()
        {
            // Passes one less than the number of recorded answers; on every path into Lose, the
            // last recorded answer is the one that ended the streak. Clearing afterwards empties
            // the list for the next streak.
            navigator.OnStreakFinished(currentGame, currentCategory, answers.Count - 1);
            answers.Clear();
        }

        private void StopQuestionTime()
        {
            GetView().StopClock();
            GetView().SetButtonsInteractable(false);
        }

        private void TryToUseBomb()
        {
            // A value from the bomb action means it succeeded: the view marks the bombed answers
            // and the widget is refreshed, then disabled. An absent value is handled as lacking
            // currency.
            bombPowerUp.Invoke(currentQuestion, GameMode.BATTLE)
                .Do(GetView().BombAnswers)
                .Do(_ => { powerUpsWidgetPresenter.PresentForStreaksMode(); })
                .Do(_ => { powerUpsWidgetPresenter.DisableSingleModePowerUps(); })
                .DoWhenAbsent(HandleNotEnoughCurrency);
        }

        private void HandleNotEnoughCurrency()
        {
            GetView().ShowNotEnoughGold();
            mustPresentShop = true;
        }

        private IObservable<Unit> PresentShopIfNecessary()
        {
            // Both the flag and the shop feature must hold; otherwise a single Unit lets Lose
            // continue at once.
            if (mustPresentShop && featureChecker.IsShopEnabled())
            {
                PresentShop();
                return shopPopupPresenter.OnClose;
            }

            return Observable.ReturnUnit();
        }

        private void PresentShop()
        {
            if (featureChecker.IsShopEnabled()) shopPopupPresenter.Present(ShopLocation.BattleMode);
            // The flag is cleared even when the shop is disabled, so a later
            // PresentShopIfNecessary does not try again.
            mustPresentShop = false;
        }

        public void Hide()
        {
            // View teardown and listener removal run only if the view exists, which keeps Hide
            // from creating it; subscriptions, including the battle timer, are disposed either
            // way.
            if (view.IsInstantiated())
            {
                GetView().Hide();
                GetView().EnableBattleModeAssets(false);
                powerUpsWidgetPresenter.Hide();
                RemoveListeners();
            }

            subscriptions.Dispose();
        }

        public Type GetViewType()
        {
            return typeof(UnityQuestionView);
        }

        private void AddListeners()
        {
            // This first GetView call also creates powerUpsWidgetPresenter before the lines below
            // subscribe to it.
            GetView().OnGuess += Guess;
            GetView().OnTimeUp += TimeUp;
            powerUpsWidgetPresenter.OnBombPowerUp += TryToUseBomb;
        }

        private void RemoveListeners()
        {
            GetView().OnGuess -= Guess;
            GetView().OnTimeUp -= TimeUp;
            powerUpsWidgetPresenter.OnBombPowerUp -= TryToUseBomb;
        }
    }
}
