/*
 * Drives the battle screen through a game's life: a battle starts from the lobby, is resumed, or
 * is returned to after a question streak. Each of these paths then enables or locks the category
 * buttons, starts a countdown, animates the content from the previous to the current battle state
 * and schedules a poll that refreshes the battle again. Refreshes come from the polling timer, the
 * countdown running out and the return from questions, and all of them end in the same transition
 * path. Battle subscriptions share one Disposer, so disposing it when the battle ends or the
 * screen hides stops polling, the countdown and pending animations together. The category popup
 * keeps its own Disposer so it can close without stopping the battle.
 */
using System;
using Garvotor.Fenix.BattleMode.Core.Actions;
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.BattleMode.Core.Domain.Services;
using Garvotor.Fenix.BattleMode.Presentation.BattleContent;
using Garvotor.Fenix.BattleMode.Presentation.Widget;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Fenix.Shared.Presentation;
using Garvotor.Fenix.Test.Unit.BattleMode.Core.Actions.AntiCheat;
using Garvotor.Translation;
using Garvotor.Utilities.Rx;
using Garvotor.Fenix.Minishop.Presentation;
using Garvotor.Fenix.BattleMode.Core;
using UniRx;
using Garvotor.Fenix.Loader.Presentation;
using Garvotor.Fenix.BattleMode.UnityDelivery;
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.BattleMode.UnityDelivery.BattleCategory;
using Functional.Maybe;

namespace Garvotor.Fenix.BattleMode.Presentation
{
    public class BattleModePresenter : Hideable
    {
        /// <summary>
        /// Wait after the battle transition animation before checking whether the end-of-battle
        /// popup should open.
        /// </summary>
        private const float SecondsBeforeEndPopup = 2.5f;

        /// <summary>
        /// Used only for that delay; polling and the countdown use UniRx defaults.
        /// </summary>
        private IScheduler delayScheduler;

        private readonly LazyInit<UnityBattleModeView> lazyView;
        private readonly EndOfBattleModalPresenter endOfBattleModalPresenter;
        private readonly BattleNavigator navigator;
        private readonly BattleContentPresenterFactory battleContentPresenterFactory;
        private readonly BattleLobbyWidgetPresenterFactory lobbyFactory;

        private readonly PlayerDetails playerDetails;
        /// <summary>
        /// These delegates are bound in the constructor to the injected use cases' Execute methods,
        /// so the rest of the class calls plain functions.
        /// </summary>
        private readonly Func<IObservable<Maybe<BattleGame>>> refreshBattle;
        private readonly Func<Maybe<BattleGame>> getLocalBattle;

        /// <summary>
        /// Read from the feature config on every call, so a changed value applies to the next
        /// scheduled poll; a value that is not an integer makes int.Parse throw at that point.
        /// </summary>
        private readonly Func<int> pollingTimeInSeconds;

        private readonly Func<long, BattleState, IObservable<Unit>> sendPendingGuess;

        private readonly Metrics metrics;

        private readonly LazyInit<UnityBattleRulesModal> battleRulesModal;
        private readonly BattleRulesService battleRulesService;
        private readonly BattleAdsService battleAdsService;

        private readonly Action resetAnotherChanceUses;

        private readonly Translator translator;

        /// <summary>
        /// Holds the battle's subscriptions (animations, polling, countdown, rules modal) and is
        /// disposed on Hide and when the battle ends.
        /// </summary>
        private readonly Disposer subscriptions;
        private BattleContentPresenter battleContentPresenter;
        /// <summary>
        /// Kept on its own so that starting a new countdown can dispose the previous one first.
        /// </summary>
        private IDisposable timerSubscription;

        private BattleLobbyWidgetPresenter lobby;

        private readonly LazyInit<UnityBattleCategoryModal> battleCategoryModal;
        private readonly MinishopWidgetPresenterFactory minishopWidgetPresenterFactory;

        /// <summary>
        /// Holds subscriptions for the open category popup only; it is disposed whenever the popup
        /// closes or the screen hides.
        /// </summary>
        private readonly Disposer categoryPopupSubscriptions;
        private MinishopWidgetPresenter minishopWidgetPresenter;

        protected BattleModePresenter()
        {
            // Needed for Mocks
        }

        public BattleModePresenter(LazyInit<UnityBattleModeView> lazyView,
            EndOfBattleModalPresenter endOfBattleModalPresenter,
            BattleNavigator navigator,
            BattleContentPresenterFactory battleContentPresenterFactory,
            BattleLobbyWidgetPresenterFactory lobbyFactory,
            GetLocalBattle getLocalBattle,
            RefreshBattle refreshBattle,
            PlayerDetails playerDetails,
            Translator translator,
            Metrics metrics,
            LazyInit<UnityBattleRulesModal> battleRulesModal,
            BattleRulesService battleRulesService,
            FeatureConfigService featureConfigService,
            AnotherChanceUsesRepository anotherChanceUsesRepository,
            SendPendingGuess sendPendingGuess,
            LoaderView loader,
            BattleAdsService battleAdsService,
            IScheduler delayScheduler,
            LazyInit<UnityBattleCategoryModal> battleCategoryModal,
            MinishopWidgetPresenterFactory minishopWidgetPresenterFactory)
        {
            this.delayScheduler = delayScheduler;
            this.lazyView = lazyView;
            this.endOfBattleModalPresenter = endOfBattleModalPresenter;
            this.navigator = navigator;
            this.battleContentPresenterFactory = battleContentPresenterFactory;
            this.lobbyFactory = lobbyFactory;
            this.pollingTimeInSeconds = () => int.Parse(featureConfigService.GetConfig("duel_battle_polling_in_seconds"));
            this.getLocalBattle = getLocalBattle.Execute;
            this.refreshBattle = refreshBattle.Execute;
            // Every pending-guess send shows the loader while it runs.
            this.sendPendingGuess = (battleId, battleState) => sendPendingGuess.Execute(battleId, battleState).ShowLoading(loader);
            this.resetAnotherChanceUses = anotherChanceUsesRepository.Reset;
            this.playerDetails = playerDetails;
            this.metrics = metrics;
            this.battleRulesModal = battleRulesModal;
            this.battleRulesService = battleRulesService;
            this.battleAdsService = battleAdsService;
            this.translator = translator;
            this.battleCategoryModal = battleCategoryModal;
            this.minishopWidgetPresenterFactory = minishopWidgetPresenterFactory;

            subscriptions = new Disposer();
            categoryPopupSubscriptions = new Disposer();

            // Closing the end-of-battle popup returns home, and its play-again action restarts
            // from the lobby.
            endOfBattleModalPresenter.OnClosePopUp += navigator.OnGoBack;
            endOfBattleModalPresenter.OnPlayAgain += PlayAgain;
        }

        private BattleModeView GetView()
        {
            // The setup callback wires the close and rules buttons and creates the content and
            // lobby presenters, which fills battleContentPresenter and lobby; the entry points
            // call GetView before they use those fields.
            return lazyView.Get(unityView =>
            {
                BattleModeView view = unityView;
                view.Setup(translator);
                view.GetTimerWidget().Setup(translator);
                view.OnClose += () => OnGoBack(navigator);
                view.OnRules += ShowRules;
                battleContentPresenter = battleContentPresenterFactory.Create(view.GetBattleContentWidget(), subscriptions);
                battleContentPresenter.OnCategoryClick += OnCategoryClicked;
                lobby = lobbyFactory.Create(view.GetLobbyWidget(), subscriptions);
                lobby.OnBattleCreated += OnBattleCreated;
            });
        }

        private BattleTimerWidget GetTimerView()
        {
            return GetView().GetTimerWidget();
        }

        public void PresentLobby()
        {
            // lobby.Present is bound after GetView has returned, so lobby is already set. Once the
            // lobby show animation completes, the lobby is presented and then the rules are shown
            // if the service asks for them.
            var subscription = GetView().ShowLobby()
                .DoOnCompleted(lobby.Present)
                .DoOnCompleted(ShowRulesIfNecessary)
                .Subscribe();

            subscriptions.Add(subscription);
        }

        /// <summary>
        /// Plays the battle-start animation and presents the battle when it emits. Meanwhile the
        /// content is reset and the players, timer and buttons are set up right away, before the
        /// animation emits.
        /// </summary>
        public void OnBattleCreated(BattleGame game)
        {
            var subscription = GetView().ShowBattleStart()
                .Subscribe(_ => Present(game));

            subscriptions.Add(subscription);

            battleContentPresenter.Reset();
            ShowPlayersInfo(game);
            SetupTimerAndInteraction(game);
        }

        /// <summary>
        /// Shows the given battle at once, then sends any pending guess. On success the battle is
        /// read again through getLocalBattle so the presentation reflects the result; on error the
        /// game passed in is presented instead.
        /// </summary>
        public void ResumeGame(BattleGame game)
        {
            GetView().ShowIdle();

            battleContentPresenter.Reset();
            ShowPlayersInfo(game);
            SetupTimerAndInteraction(game);

            var subscription = sendPendingGuess(game.Id, game.State)
                .Subscribe(_ =>
                {
                    var latestGame = getLocalBattle().Value;
                    Present(latestGame);
                    ShowPlayersInfo(latestGame);
                },
                    t => Present(game));

            subscriptions.Add(subscription);
        }

        /// <summary>
        /// previousGame is the battle before the streak, and the current state is read through
        /// getLocalBattle. Player progress animates first with quantityAnswered, and the category
        /// it emits is passed to the transition as previousCategoryOverride.
        /// </summary>
        public void PresentFromQuestion(BattleGame previousGame, Category category, int quantityAnswered)
        {
            GetView().ShowIdle();

            var currentGame = getLocalBattle().Value;

            ShowPlayersInfo(currentGame);
            SetupTimerAndInteraction(currentGame);

            ShowFlyingPhrase(currentGame);

            var subscription = battleContentPresenter.ShowPlayerProgress(previousGame, category, quantityAnswered)
                .Subscribe(animatedCategory =>
                {
                    PresentWithAnimation(previousGame, currentGame, animatedCategory);
                });

            subscriptions.Add(subscription);
        }

        /// <summary>
        /// Previous and current are the same object, so the transition has no change to animate.
        /// </summary>
        private void Present(BattleGame battleGame)
        {
            PresentWithAnimation(battleGame, battleGame);
            ShowFlyingPhrase(battleGame);
        }

        /// <summary>
        /// Each call sets the buttons, restarts the countdown, schedules the next poll and requests
        /// ads. The end-of-battle popup opens after the transition animation plus 2.5 seconds if
        /// the current game is finished or expired. RefreshGame also ends here, so polling repeats
        /// every pollingTimeInSeconds until subscriptions are disposed.
        /// </summary>
        private void PresentWithAnimation(BattleGame previousGame, BattleGame currentGame, CategoryStatus previousCategoryOverride = null)
        {
            SetupTimerAndInteraction(currentGame);

            ScheduledNextRefresh();

            RequestForAds();

            var subscription = battleContentPresenter.ShowBattleTransition(previousGame, currentGame, previousCategoryOverride)
                .Delay(TimeSpan.FromSeconds(SecondsBeforeEndPopup), delayScheduler)
                .Subscribe(_ => ShowResultsPopupIfFinished(currentGame));

            subscriptions.Add(subscription);
        }

        private void RequestForAds()
        {
            battleAdsService.Request();
        }

        /// <summary>
        /// Buttons are enabled only when the battle is not finished, the player still has chances
        /// and more than 5 seconds remain; for example, 6 seconds left enables them and 5 locks
        /// them. The timer widget is shown only when the player's progress has an opponent.
        /// </summary>
        private void SetupTimerAndInteraction(BattleGame game)
        {
            var progress = game.GetProgress(PlayerId());

            battleContentPresenter.ToggleButtonsAvailability(
                !game.IsFinished() 
                && progress.PlayerHasChances()
                && HasEnoughSecondsToPlay(game)
            );

            BeginTimer(game.SecondsLeft());

            if (progress.HasOpponent())
            {
                GetTimerView().Show();
            }
            else
            {
                GetTimerView().Hide();
            }
        }

        private void BeginTimer(int secondsLeft)
        {
            // With exactly 0 seconds left no countdown starts, and the current timerSubscription
            // is left untouched.
            if (secondsLeft == 0)
            {
                return;
            }

            var localNow = DateTime.UtcNow;

            // The countdown runs 2 seconds past the battle's value, while the widget shows 5
            // seconds less. With 30 seconds left it starts at 32 internally and shows 27, locks
            // the buttons at 5 internal (0 shown) and refreshes the game once the internal value
            // goes negative, about 32 seconds later.
            var endTime = localNow.AddSeconds(secondsLeft + 2);

            timerSubscription?.Dispose();

            // The value is checked every frame. The lock runs before TakeWhile, so it also fires
            // on the frame that ends the countdown.
            timerSubscription = Observable.EveryUpdate()
                .Select(_ => (float) (endTime - DateTime.UtcNow).TotalSeconds)
                .Do(LockButtonsIfNotEnoughTime)
                .TakeWhile(remainingTime => remainingTime >= 0)
                .Do(remainingTime => GetTimerView().SetTime(remainingTime - 5))
                .SubscribeToCompletion(RefreshGame);

            subscriptions.Add(timerSubscription);
        }

        private UnityBattleRulesModal GetRulesModalView()
        {
            var view = battleRulesModal.Get();

            return view;
        }

        private void LockButtonsIfNotEnoughTime(float remainingSeconds)
        {
            // At 5 or fewer internal seconds (0 or fewer on the widget) the buttons lock and the
            // phrase is replaced with a single space.
            if (remainingSeconds <= 5)
            {
                battleContentPresenter.ToggleButtonsAvailability(false);
                GetView().ShowPhrase(" ");
            }
        }

        public void RefreshGame()
        {
            // The stored battle from before the request is kept as the animation's starting point;
            // the latest battle is then fetched, player info is updated and the transition
            // animates between the two.
            var previousBattle = getLocalBattle().Value;

            var subscription = refreshBattle()
                .Select(maybeGame => maybeGame.Value)
                .Do(ShowPlayersInfo)
                .Subscribe(refreshedBattle =>
                {
                    PresentWithAnimation(previousBattle, refreshedBattle);
                });

            subscriptions.Add(subscription);
        }


        private void ScheduledNextRefresh()
        {
            // Fires once; the cycle continues because RefreshGame ends in PresentWithAnimation,
            // which schedules the next poll.
            var subscription = Observable.Timer(TimeSpan.FromSeconds(pollingTimeInSeconds()))
                .Subscribe(_ => RefreshGame());

            subscriptions.Add(subscription);
        }

        public void Hide()
        {
            // The view and the modals are checked first so that hiding does not build them.
            // Disposing subscriptions stops the countdown, polling and animations.
            if (lazyView.IsInstantiated())
            {
                GetView().Hide();
            }

            HideRules();

            endOfBattleModalPresenter.Hide();
            subscriptions.Dispose();
            CloseCategoryPopup();
        }

        public Type GetViewType()
        {
            return typeof(UnityBattleModeView);
        }

        private void HideRules()
        {
            if (battleRulesModal.IsInstantiated())
            {
                GetRulesModalView().Close();
            }
        }

        /// <summary>
        /// Checks run in order and the first failure shows its message: too little time, then no
        /// chances left, then battle finished. Otherwise another-chance uses are reset before the
        /// category popup opens.
        /// </summary>
        private void OnCategoryClicked(Category category)
        {
            var battle = getLocalBattle().Value;
            var battleProgress = battle.GetProgress(PlayerId());

            if (!HasEnoughSecondsToPlay(battle))
            {
                GetView().ShowTimeUpMessage();
                return;
            }

            if (!battleProgress.PlayerHasChances())
            {
                GetView().ShowNoMoreChancesMessage();
                return;
            }

            if (battle.IsFinished())
            {
                GetView().ShowGameFinishedMessage();
                return;
            }

            resetAnotherChanceUses();
            LaunchCategoryPopup(battle, battleProgress, category);
        }

        private void ShowResultsPopupIfFinished(BattleGame battleGame)
        {
            if (battleGame.IsFinished() || battleGame.IsExpired())
            {
                // Disposing here stops polling, the countdown and any remaining animation chain
                // before the popup opens, and the timer is set to read 0.
                subscriptions.Dispose();
                GetTimerView().SetTime(0);
                HideRules();

                var battleProgress = battleGame.GetProgress(PlayerId());
                endOfBattleModalPresenter.Present(battleProgress, battleGame.Rewards);
                SendBattleFinishedEvent(battleGame);
            }
        }

        /// <summary>
        /// At most one phrase is shown, by priority: time up (5 or fewer seconds), then last chance
        /// (exactly one chance and more than 5 seconds), then just started. Otherwise the current
        /// phrase is left as it is.
        /// </summary>
        private void ShowFlyingPhrase(BattleGame battleGame)
        {
            if (IsTimedUp(battleGame))
            {
                GetView().ShowPhrase(translator.Translate("TID_stack_lost_title"));
            }
            else if (IsPlayerLastChance(battleGame) && HasEnoughSecondsToPlay(battleGame))
            {
                GetView().ShowPhrase(translator.Translate("TID_last_try"));
            }
            else if (IsGameJustStarted(battleGame))
            {
                GetView().ShowPhrase(translator.Translate("TID_select_category"));
            }
        }

        private void SendBattleFinishedEvent(BattleGame battleGame)
        {
            var battleProgress = battleGame.GetProgress(playerDetails.GetId().Value);
            var endReason = ObtainEndReason(battleProgress, battleGame.SecondsLeft());
            // An expired battle reports its state's string form; any other battle reports the
            // player team's status string.
            var endResult = battleGame.State == BattleState.EXPIRED ? battleGame.State.ToString() : battleProgress.TeamStatus.ToString();

            metrics.BattleFinished(endResult, endReason, battleProgress.GetCurrentPlayerChances(), battleProgress.GetFirstOpponentChances());
        }

        /// <summary>
        /// Time is checked first: 0 or fewer seconds gives "Time"; otherwise the result is
        /// "Checkmate" if either side still has chances, else "Chances". For example, 40 seconds
        /// left with 0 player chances and 2 opponent chances gives "Checkmate".
        /// </summary>
        private string ObtainEndReason(BattleProgress battleProgress, int secondsLeft)
        {
            if (secondsLeft <= 0) return "Time";

            if (battleProgress.GetCurrentPlayerChances() > 0 || battleProgress.GetFirstOpponentChances() > 0)
                return "Checkmate";

            return "Chances";
        }

        private long PlayerId()
        {
            return playerDetails.GetId().Value;
        }

        private void ShowRulesIfNecessary()
        {
            if (battleRulesService.ShouldShowRules())
            {
                ShowRules();
            }
        }

        private void ShowRules()
        {
            // The rule text takes 10 as its positional argument.
            int numberOfChancesToShow = 10;
            var message = translator.TranslateByPosition("TID_tower_duel_rule_01", new object[] {numberOfChancesToShow});

            // The rules are marked as shown only after the modal emits.
            var subscription = GetRulesModalView().Open(message)
                .Subscribe(unit =>
                {
                    battleRulesService.RulesShown();
                });

            subscriptions.Add(subscription);
        }

        /// <summary>
        /// Hide disposes all battle subscriptions, so the lobby starts with no polling or countdown
        /// left over.
        /// </summary>
        public void PlayAgain()
        {
            Hide();
            PresentLobby();
        }

        /// <summary>
        /// Navigates home first, then sends exit metrics only if a local battle exists and, inside,
        /// only if a player id exists.
        /// </summary>
        private void OnGoBack(BattleNavigator navigator)
        {
            navigator.OnGoBack();
            getLocalBattle().Do(SendExitBattleMetrics);
        }

        private void SendExitBattleMetrics(BattleGame battle)
        {
            playerDetails.GetId().Do(id =>
            {
                BattleProgress battleProgress = battle.GetProgress(id);
                metrics.ExitBattle(battleProgress.GetCurrentPlayerChances(),
                    battleProgress.GetFirstOpponentChances(), battle.HasOpponent(), battle.SecondsLeft());
            });
        }

        private void ShowPlayersInfo(BattleGame game)
        {
            GetView().ShowPlayersInfo(game.GetProgress(PlayerId()));
        }

        private bool IsTimedUp(BattleGame battleGame)
        {
            return battleGame.SecondsLeft() <= 5;
        }

        private bool IsPlayerLastChance(BattleGame battleGame)
        {
            var battleProgress = battleGame.GetProgress(PlayerId());
            return battleProgress.GetCurrentPlayerChances() == 1;
        }

        /// <summary>
        /// True only when both sides still hold the full ChancesByPlayer and both team scores are
        /// 0; with no opponent, the opponent side counts as full. For example, ChancesByPlayer 3
        /// with the player at 3, no opponent and scores of 0 gives true, while the player at 2
        /// gives false.
        /// </summary>
        private bool IsGameJustStarted(BattleGame battleGame)
        {
            var battleProgress = battleGame.GetProgress(PlayerId());
            var currentPlayerChances = battleGame.ChancesByPlayer;

            var playerChancesLeft = battleProgress.GetCurrentPlayerChances();
            var firstOpponentChances = battleProgress.HasOpponent() ? battleProgress.GetFirstOpponentChances() : currentPlayerChances;

            var playerScore = battleProgress.GetPlayerTeamTotalScore();
            var opponentScore = battleProgress.GetOpponentTeamTotalScore();

            return 
                playerChancesLeft == currentPlayerChances &&
                firstOpponentChances == currentPlayerChances &&
                playerScore == 0 &&
                opponentScore == 0;

        }

        /// <summary>
        /// Uses the same 5-second threshold as IsTimedUp, inverted.
        /// </summary>
        private bool HasEnoughSecondsToPlay(BattleGame battleGame)
        {
            return !(battleGame.SecondsLeft() <= 5);
        }

        private UnityBattleCategoryModal GetCategoryPopupModal()
        {
            // The callback creates the minishop presenter for the popup, so
            // minishopWidgetPresenter is set once this method has returned.
            return battleCategoryModal.Get(view =>
            {
                minishopWidgetPresenter = minishopWidgetPresenterFactory.Create(view.GetMinishopWidget());
                
                minishopWidgetPresenter.PresentForBattleMode();
            });
        }

        /// <summary>
        /// The open subscription and the close subscription both go into categoryPopupSubscriptions
        /// and are cleared together when the popup closes.
        /// </summary>
        private void LaunchCategoryPopup(BattleGame battle, BattleProgress battleProgress, Category category)
        {
            OpenCategoryPopup(battle, battleProgress, category);
            SubscribeToCloseCategoryPopup();
        }

        private void OpenCategoryPopup(BattleGame battle, BattleProgress battleProgress, Category category)
        {
            UnityBattleCategoryModal popup = GetCategoryPopupModal();

            minishopWidgetPresenter.PresentForBattleMode();

            // Confirming closes the popup first, which disposes these subscriptions, then
            // navigates to the question screen.
            IDisposable subscription = popup.Open(category, battleProgress.IsPlayerWinning(category))
                .Subscribe(_ =>
                {
                    CloseCategoryPopup();
                    navigator.OnCategoryClicked(battle, battleProgress, category);
                });

            categoryPopupSubscriptions.Add(subscription);
        }

        private void SubscribeToCloseCategoryPopup()
        {
            var subscription = GetCategoryPopupModal().OnClose()
                .Subscribe(_ => CloseCategoryPopup());

            categoryPopupSubscriptions.Add(subscription);
        }

        /// <summary>
        /// Popup subscriptions are disposed even when the modal was never built.
        /// </summary>
        private void CloseCategoryPopup()
        {
            if (battleCategoryModal.IsInstantiated())
            {
                GetCategoryPopupModal().Hide();
            }
            categoryPopupSubscriptions.Dispose();
        }
    }
}
