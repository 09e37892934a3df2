/*
 * Drives the games dashboard screen. It builds the view and four collapsible list presenters when
 * the view is first needed. It then loads game summaries, either from the repository when it
 * reports being updated or through the retrieve action. The summaries are split into my-turn,
 * their-turn, pending-approval and finished lists, and each item's click is bound to a resume,
 * invitation, spectate, recap or rematch flow. Actions that start a game first check for at least
 * one life and otherwise show an out-of-lives popup, with the ad banner hidden meanwhile. The
 * dashboard is redrawn on the view's refresh request, on dock notifications and every 30 seconds,
 * and most Rx subscriptions go into one disposer that Hide disposes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.ClassicMode.Core.Actions;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.ClassicMode.Presentation.Modals;
using Garvotor.Fenix.ClassicMode.UnityDelivery.Views;
using Garvotor.Fenix.Dock.Presentation;
using Garvotor.Fenix.GamesScreen.Presentation.Navigation;
using Garvotor.Fenix.GamesScreen.Presentation.Services;
using Garvotor.Fenix.GamesScreen.UnityDelivery;
using Garvotor.Fenix.Home.Presentation;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Inventory.Presentation;
using Garvotor.Fenix.Loader.Presentation;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Infrastructure;
using static Garvotor.Fenix.Shared.Infrastructure.Metrics;
using Garvotor.Fenix.Shared.Presentation;
using Garvotor.Fenix.Shared.Presentation.CollapsableLayout;
using Garvotor.Fenix.Shared.UnityDelivery.Ads;
using Garvotor.Fenix.Shop.Infrastructure;
using Garvotor.Fenix.UserHeader.Presentation;
using Garvotor.Utilities.Rx;
using Functional.Maybe;
using UniRx;
using UnityEngine;
using Zenject;
using Observable = UniRx.Observable;

namespace Garvotor.Fenix.GamesScreen.Presentation 
{
    public class GamesPresenter : Hideable
    {
        /// <summary>
        /// Period of the background refresh in seconds. Observable.Interval emits its first tick
        /// after one full period, so the first automatic reload comes 30 seconds after Present.
        /// </summary>
        private const float SecondsToAutoRefresh = 30f;

        private readonly GamesBadgeService gamesBadgeService;
        private readonly BannerService bannerService;
        private readonly LazyInit<UnityGamesView> lazyView;
        private readonly Clock clock;
        /// <summary>
        /// Plain fetch used by the periodic and manual refreshes, while retrieveGamesWithLoading
        /// adds the background spinner and is used only for the first load in Present.
        /// </summary>
        private readonly Func<IObservable<List<GameSummary>>> retrieveGames;
        private readonly Func<IObservable<List<GameSummary>>> retrieveGamesWithLoading;
        /// <summary>
        /// Used both to resume a game in my turn and to fetch an invitation pending my approval, so
        /// the popup can read the opponent's name.
        /// </summary>
        private readonly Func<long, IObservable<GameInMyTurn>> resumeGame;
        private readonly Func<long, IObservable<GameInMyTurn>> createGameAgainstOpponent;
        private readonly Func<long, IObservable<GameState>> getGameState;
        private readonly Func<long, Maybe<GameSummary>> retrieveGameSummary;
        private readonly Func<long, IObservable<Unit>> rejectGameInvitation;
        private readonly Func<bool> hasEnoughLivesToPlay;
        private readonly Func<bool> hasVipPass;
        private readonly OutOfLivesPresenter outOfLivesPresenter;
        private readonly GamesNavigator navigator;
        /// <summary>
        /// Collects the subscriptions started by Present and the game actions, so that Hide can
        /// dispose them together, including the interval timer.
        /// </summary>
        private readonly Disposer subscriptions = Disposer.Create();
        private readonly LoaderView willyLoader;
        private readonly DockWidgetPresenter dockWidgetPresenter;
        private readonly UserHeaderPresenter userHeaderPresenter;
        private readonly EndOfGameModalPresenter endOfGameModalPresenter;
        private readonly CollapsibleLayoutPresenterFactory collapsibleLayoutPresenterFactory;
        private readonly SocialWidgetPresenterFactory socialWidgetPresenterFactory;
        private readonly GameSummariesRepository gameSummariesRepository;

        /// <summary>
        /// These stay null until the GetView initialisation callback creates them. Every method
        /// that touches them calls GetView first or runs after a method that does.
        /// </summary>
        private SocialWidgetPresenter socialWidgetPresenter;
        private CollapsableLayoutPresenter myTurnLayoutPresenter;
        private CollapsableLayoutPresenter pendingApprovalLayoutPresenter;
        private CollapsableLayoutPresenter theirTurnLayoutPresenter;
        private CollapsableLayoutPresenter finishedLayoutPresenter;

        /// <summary>
        /// Leaves every field at its default value. The public methods are virtual, so a subclass
        /// can override them without supplying the dependencies.
        /// </summary>
        protected GamesPresenter()
        {
        }

        public GamesPresenter(RetrieveGames retrieveGamesAction, ResumeGame resumeGameAction, RetrieveGameSummary retrieveGameSummaryAction,
            GetGameState getGameStateAction, RejectGameInvitation rejectGameInvitationAction, CreateGameAgainstOpponent createGameAgainstOpponentAction,
            HasEnoughCurrency hasEnoughCurrencyAction, GameSummariesRepository gameSummariesRepository, GamesBadgeService gamesBadgeService, BannerService bannerService,
            LazyInit<UnityGamesView> view, DockWidgetPresenter dockWidgetPresenter, UserHeaderPresenter userHeaderPresenter,
            EndOfGameModalPresenter endOfGameModalPresenter, CollapsibleLayoutPresenterFactory collapsibleLayoutPresenterFactory,
            SocialWidgetPresenterFactory socialWidgetPresenterFactory, OutOfLivesPresenter outOfLivesPresenter,
            GamesNavigator navigator, LoaderView backgroundSpinnerLoader, LoaderView willyLoader, Clock clock, VipPassSubscriptionChecker vipPassSubscriptionChecker)
        {
            // Each injected action is adapted into a delegate here. The variants that chain
            // ShowLoading show the background spinner for the duration of the request.
            retrieveGames = retrieveGamesAction.Execute;
            retrieveGamesWithLoading = () => retrieveGamesAction.Execute().ShowLoading(backgroundSpinnerLoader);
            resumeGame = resumeGameAction.Execute;
            getGameState = (gameId) => getGameStateAction.Execute(gameId);
            retrieveGameSummary = retrieveGameSummaryAction.Execute;
            rejectGameInvitation = (gameId) => rejectGameInvitationAction.Execute(gameId).ShowLoading(backgroundSpinnerLoader);
            // Playing requires at least one life, checked locally with an amount of 1 before any
            // game request is sent.
            hasEnoughLivesToPlay = () => hasEnoughCurrencyAction.Execute(Currency.Lives, 1);
            // Every game created against an opponent is tagged with the dashboard friends-list
            // location, including rematches started from finished games or from the end-of-game
            // modal.
            createGameAgainstOpponent = (opponentId) => createGameAgainstOpponentAction.Execute(opponentId, GameAgainstFriendLocation.DashboardFriendsList).ShowLoading(backgroundSpinnerLoader);
            hasVipPass = vipPassSubscriptionChecker.Check;

            this.gameSummariesRepository = gameSummariesRepository;
            lazyView = view;
            this.gamesBadgeService = gamesBadgeService;
            this.bannerService = bannerService;
            this.clock = clock;
            this.outOfLivesPresenter = outOfLivesPresenter;
            this.navigator = navigator;
            this.willyLoader = willyLoader;
            this.dockWidgetPresenter = dockWidgetPresenter;
            this.userHeaderPresenter = userHeaderPresenter;
            this.endOfGameModalPresenter = endOfGameModalPresenter;
            this.collapsibleLayoutPresenterFactory = collapsibleLayoutPresenterFactory;
            this.socialWidgetPresenterFactory = socialWidgetPresenterFactory;

            // These handlers are attached in the constructor rather than in Present, so they stay
            // attached after Hide and are not detached anywhere here.
            this.endOfGameModalPresenter.OnClose += OnRecapClose;
            this.endOfGameModalPresenter.OnRematch += Rematch;
        }

        private UnityGamesView GetView()
        {
            // The callback builds the social widget presenter and the four list presenters from
            // sub-views of the freshly created view, then wires the play, refresh and create-game
            // handlers to them.
            return lazyView.Get(delegate (UnityGamesView gamesView)
            {
                socialWidgetPresenter = socialWidgetPresenterFactory.Create(gamesView.GetSocialWidgetView());
                myTurnLayoutPresenter = collapsibleLayoutPresenterFactory.Create(gamesView.GetMyTurnLayout());
                pendingApprovalLayoutPresenter = collapsibleLayoutPresenterFactory.Create(gamesView.GetPendingApprovalLayout());
                theirTurnLayoutPresenter = collapsibleLayoutPresenterFactory.Create(gamesView.GetTheirTurnLayout());
                finishedLayoutPresenter = collapsibleLayoutPresenterFactory.Create(gamesView.GetFinishedLayout());

                // All four categories start hidden, so an empty category is never visible before
                // ShowGames decides which lists have content.
                myTurnLayoutPresenter.Hide();
                pendingApprovalLayoutPresenter.Hide();
                theirTurnLayoutPresenter.Hide();
                finishedLayoutPresenter.Hide();

                socialWidgetPresenter.OnPlayUser += PlayUser;
                gamesView.RefreshDashboard += RefreshDashboard;
                gamesView.OnCreateGame += OnCreateGameRequested;
            });
        }

        /// <summary>
        /// Steps run in order: build or fetch the view, hook up dock notifications, present the
        /// header and dock widgets, show the view, then fill the list. The synchronizeInventory
        /// flag is only forwarded to the user header presenter.
        /// </summary>
        public virtual void Present(bool synchronizeInventory = true)
        {
            var gameView = GetView();
            // Dock notifications reach the one-argument ShowGames overload, so updates from a
            // notification redraw the lists without collapsing them.
            SubscribeToNotificationsFromDock();
            socialWidgetPresenter.Present(subscriptions);
            userHeaderPresenter.Present(synchronizeInventory);
            dockWidgetPresenter.Present(DockLocation.Games);
            gameView.Show();
            gameView.ResetScrollPosition();
            // Banner space is reserved only when the user has no VIP pass.
            gameView.ToggleBannerSpace(!hasVipPass());
            ShowBanner();

            // Both branches pass shouldCollapse as true, so every category starts collapsed when
            // the screen opens, whether the data is cached or freshly fetched.
            if (gameSummariesRepository.IsUpdated())
                ShowGames(gameSummariesRepository.GetAll(), true);
            else
            {
                var disposable = retrieveGamesWithLoading()
                    .Subscribe(games => ShowGames(games, true));

                subscriptions.Add(disposable);
            }

            // Tracking the interval subscription in the disposer is what stops the 30-second
            // refresh when Hide runs.
            var scheduledRefresh = ScheduledGamesRefresh();
            subscriptions.Add(scheduledRefresh);
        }

        /// <summary>
        /// Opens the dashboard normally and then the end-of-game modal with its flag set to true,
        /// whereas ViewRecap passes false for the same modal.
        /// </summary>
        public virtual void PresentFirstEndOfGame(GameSummary summary)
        {
            Present();
            endOfGameModalPresenter.Present(summary, true);
        }

        private IDisposable ScheduledGamesRefresh()
        {
            // Each tick starts a new fetch through SelectMany. If a fetch takes longer than 30
            // seconds, requests can overlap, and each result redraws the lists without collapsing
            // them.
            return Observable.Interval(TimeSpan.FromSeconds(SecondsToAutoRefresh))
                .SelectMany(_ => retrieveGames())
                .Subscribe(ShowGames);
        }

        public virtual void PlayUser(UserProfile user)
        {
            // Lives are checked twice: locally before the request with the SuggestedFriends
            // referral, and again when the created game reports that there are not enough lives.
            WithEnoughLivesDoActionInAGame(() => createGameAgainstOpponent(user.Id)
                .Do(gameInMyTurn => gameInMyTurn
                    .IfPlayable(OpenGameInMyTurn)
                    .IfNotEnoughLives(() => ShowOutOfLivesPopup(OutOfLivesReferral.SuggestedFriends))), OutOfLivesReferral.SuggestedFriends);
        }

        private void OpenGameInMyTurn(GameState gameState, Step step)
        {
            // The navigation to the game runs inside ShowLoading with the Willy loader. Starting
            // from a single unit value gives ShowLoading an observable to wrap.
            IDisposable disposable =
                Observable.ReturnUnit().ShowLoading(willyLoader,
                    _ => navigator.OnOpenGameInMyTurn(gameState, step)).Subscribe();
            subscriptions.Add(disposable);
        }

        public virtual void ShowOutOfLivesPopup(OutOfLivesReferral referral)
        {
            HideBanner();
            // The hidden handler is attached for each popup shown and removes itself when it runs,
            // so the banner comes back once the popup closes.
            outOfLivesPresenter.WhenHidden += WhenOutOfLivesHidden;
            outOfLivesPresenter.Present(referral);
        }

        private void WhenOutOfLivesHidden()
        {
            ShowBanner();
            outOfLivesPresenter.WhenHidden -= WhenOutOfLivesHidden;
        }

        private void OnCreateGameRequested()
        {
            // Creating a game needs at least one life. Without one, the popup is shown with the
            // ClassicMode referral instead of opening the game creation screen.
            if (hasEnoughLivesToPlay())
                BeginGameCreationScreenLoad();
            else
                ShowOutOfLivesPopup(OutOfLivesReferral.ClassicMode);
        }

        private void BeginGameCreationScreenLoad()
        {
            HideBanner();
            IDisposable disposable =
                Observable.ReturnUnit().ShowLoading(willyLoader, _ => navigator.OnClassicGameStart()).Subscribe();
            subscriptions.Add(disposable);
        }

        private void RefreshDashboard()
        {
            var gameView = GetView();
            // The mini loading indicator appears on subscription. Finally hides it whether the
            // fetch completes, fails or is disposed by Hide.
            var disposable = retrieveGames()
                .DoOnSubscribe(() => gameView.ShowMiniLoading())
                .Finally(() => gameView.HideMiniLoading())
                .Subscribe(ShowGames);
            subscriptions.Add(disposable);
        }

        /// <summary>
        /// Used by the background, manual and notification refreshes, so the expanded or collapsed
        /// state of the lists is kept across redraws.
        /// </summary>
        private void ShowGames(ICollection<GameSummary> games)
        {
            ShowGames(games, false);
        }

        /// <summary>
        /// Each category is filtered independently from the same collection, then drawn, then the
        /// empty-state widgets are toggled, and collapsing happens last so it applies to the
        /// freshly set up lists.
        /// </summary>
        private void ShowGames(ICollection<GameSummary> games, bool shouldCollapse)
        {
            var myTurnGames = GetMyTurnGames(games);
            var theirTurnGames = GetTheirTurnGames(games);
            var pendingApprovalGames = GetPendingApprovalGames(games);
            var finishedGames = GetFinishedGames(games);

            ShowGames(myTurnGames, theirTurnGames, pendingApprovalGames, finishedGames);

            ToggleObjectsThatHideWithNumberOfGames(myTurnGames, theirTurnGames, pendingApprovalGames, finishedGames);
            
            CollapseGames(shouldCollapse);

            // On every redraw, including background refreshes, the view is shown again and the
            // games badge is marked as seen.
            GetView().Show();
            gamesBadgeService.MarkGamesAsSeen();
        }

        private void CollapseGames(bool collapse)
        {
            if (!collapse)
                return;

            myTurnLayoutPresenter.Collapse();
            theirTurnLayoutPresenter.Collapse();
            pendingApprovalLayoutPresenter.Collapse();
            finishedLayoutPresenter.Collapse();
        }

        private void ShowGames(List<GameSummary> myTurnGames, List<GameSummary> theirTurnGames, List<GameSummary> pendingApprovalGames, List<GameSummary> finishedGames)
        {
            ShowMyTurnGames(myTurnGames);
            ShowTheirTurnGames(theirTurnGames);
            ShowPendingOpponentAprovalGames(pendingApprovalGames);
            ShowFinishedGames(finishedGames);
        }

        private static List<GameSummary> GetFinishedGames(IEnumerable<GameSummary> games)
        {
            var finishedGames = games
                .Where(game => game.IsFinished()).OrderByDescending(game => game.Outcome.GameEnded.Value)
                .ToList();
            return finishedGames;
        }

        private static List<GameSummary> GetPendingApprovalGames(IEnumerable<GameSummary> games)
        {
            var pendingOpponentApprovalGames = games
                .Where(game => game.IsPendingOpponentApproval()).OrderBy(game => game.ExpirationInstant)
                .ToList();
            return pendingOpponentApprovalGames;
        }

        private static List<GameSummary> GetTheirTurnGames(IEnumerable<GameSummary> games)
        {
            var gamesInOpponentsTurn = games
                .Where(game => game.IsInOpponentTurn()).OrderBy(game => game.ExpirationInstant)
                .ToList();
            return gamesInOpponentsTurn;
        }

        private static List<GameSummary> GetMyTurnGames(IEnumerable<GameSummary> games)
        {
            var gamesInMyTurn = games
                .Where(gameSummary => gameSummary.IsInMyTurn())
                .OrderBy(game => game.ExpirationInstant)
                .ToList();
            return gamesInMyTurn;
        }

        private void ToggleObjectsThatHideWithNumberOfGames(IEnumerable<GameSummary> myTurnGames,
            IEnumerable<GameSummary> theirTurnGames, IEnumerable<GameSummary> pendingApprovalGames, IEnumerable<GameSummary> finishedGames)
        {
            var gameView = GetView();
            // The create-game button shows only while nothing is waiting in my turn. Willy, the
            // empty-state illustration, shows only when all four lists are empty.
            var noGamesInMyTurn = myTurnGames.IsEmpty();
            if (noGamesInMyTurn)
                gameView.ShowCrateGameButton();
            else
                gameView.HideCrateGameButton();

            bool showWilly = noGamesInMyTurn && theirTurnGames.IsEmpty() && pendingApprovalGames.IsEmpty() && finishedGames.IsEmpty();
            if (showWilly)
                gameView.ShowWilly();
            else
                gameView.HideWilly();
        }

        private void ShowMyTurnGames(List<GameSummary> myTurnGames)
        {
            GameItemView gameItemViewPrefab = GetView().GetGameItemViewPrefab();
            // The current time is read once per list, so every item in it is rendered against the
            // same instant.
            var now = clock.NowInUTC();
            if (myTurnGames.IsEmpty())
                myTurnLayoutPresenter.Hide();
            else
            {
                myTurnLayoutPresenter.Setup(gameItemViewPrefab, myTurnGames, (gameView, game) =>
                {
                    gameView.ShowMyTurn(game, now);
                    // The my-turn list also holds invitations pending my approval. Those open the
                    // accept-or-reject popup instead of resuming the game.
                    if (game.IsPendingMyApproval)
                        gameView.AddClickListener(() => OnOpenGamePendingMyApproval(game.Id));
                    else
                        gameView.AddClickListener(() => ResumeGame(game.Id));
                });

                myTurnLayoutPresenter.Show();
            }
        }

        private void ShowTheirTurnGames(List<GameSummary> theirTurnGames)
        {
            GameItemView gameItemViewPrefab = GetView().GetGameItemViewPrefab();
            var now = clock.NowInUTC();
            if (theirTurnGames.IsEmpty())
                theirTurnLayoutPresenter.Hide();
            else
            {
                theirTurnLayoutPresenter.Setup(gameItemViewPrefab, theirTurnGames, (gameView, game) =>
                {
                    gameView.ShowOpponentTurn(game, now);
                    gameView.AddClickListener(() => ViewGameInOpponentTurn(game.Id));
                });

                theirTurnLayoutPresenter.Show();
            }
        }

        private void ShowPendingOpponentAprovalGames(List<GameSummary> pendingApprovalGames)
        {
            GameItemView gameItemViewPrefab = GetView().GetGameItemViewPrefab();
            var now = clock.NowInUTC();
            if (pendingApprovalGames.IsEmpty())
                pendingApprovalLayoutPresenter.Hide();
            else
            {
                pendingApprovalLayoutPresenter.Setup(gameItemViewPrefab, pendingApprovalGames, (gameView, game) =>
                {
                    gameView.ShowPendingApproval(game, now);
                    // A game waiting for the opponent's approval opens the same read-only
                    // opponent-turn view as games in the their-turn list.
                    gameView.AddClickListener(() => ViewGameInOpponentTurn(game.Id));
                });

                pendingApprovalLayoutPresenter.Show();
            }
        }
        
        private void ShowFinishedGames(List<GameSummary> finishedGames)
        {
            GameItemView gameItemViewPrefab = GetView().GetGameItemViewPrefab();
            var now = clock.NowInUTC();
            if (finishedGames.IsEmpty())
                finishedLayoutPresenter.Hide();
            else
            {
                finishedLayoutPresenter.Setup(gameItemViewPrefab, finishedGames, (gameView, game) =>
                {
                    // The rematch button is drawn only when an opponent is assigned. The second
                    // click callback passes -1 as the opponent id when none is assigned.
                    if (game.OpponentDetails.Assigned)
                        gameView.ShowFinished(game, now);
                    else
                        gameView.ShowFinishedWithoutRematchButton(game, now);
                    
                    gameView.AddClickListener(() => ViewRecap(game.Id), () =>
                        Rematch(game.OpponentDetails.Assigned ? game.OpponentDetails.Profile.Id : -1));
                });

                finishedLayoutPresenter.Show();
            }
        }

        /// <summary>
        /// The game is fetched first to read the opponent's display name. Accepting then runs the
        /// lives check with the AcceptGame referral, and rejecting calls the reject action.
        /// </summary>
        public virtual void OnOpenGamePendingMyApproval(long gameId)
        {
            HideBanner();
            IDisposable disposable = resumeGame(gameId).Subscribe(gameResumed =>
            {
                var opponentUserName = gameResumed.GetState().OpponentDetails.Profile.DisplayName;
                GetView().ShowGameInvitationPopup(gameId, opponentUserName,
                    () => WithEnoughLivesDoActionInAGame(
                        () => OnAcceptGameInvitation(gameResumed),
                        OutOfLivesReferral.AcceptGame
                    ),
                    () => OnRejectGameInvitation(gameId));
            });
            subscriptions.Add(disposable);
        }

        public virtual void ViewGameInOpponentTurn(long gameId)
        {
            HideBanner();
            // The game state is fetched under the Willy loader and handed to the navigator to open
            // the opponent-turn view.
            IDisposable disposable =
                getGameState(gameId).ShowLoading(willyLoader, navigator.OnOpenGameInOpponentTurn).Subscribe();
            subscriptions.Add(disposable);
        }

        public virtual void ViewRecap(long gameId)
        {
            HideBanner();
            // The summary comes from a synchronous Maybe lookup, so the recap modal opens only
            // when a summary exists for this id.
            retrieveGameSummary(gameId)
                .Do(summary => endOfGameModalPresenter.Present(summary, false));
        }

        private void OnRecapClose()
        {
            ShowBanner();
        }

        /// <summary>
        /// Also attached to the end-of-game modal's rematch event in the constructor, so it can run
        /// from the modal as well as from a finished-game item.
        /// </summary>
        protected virtual void Rematch(long opponentId)
        {
            WithEnoughLivesDoActionInAGame(() => createGameAgainstOpponent(opponentId)
                    .Do(gameInMyTurn => gameInMyTurn
                        .IfPlayable(OpenGameInMyTurn)
                        .IfNotEnoughLives(() => ShowOutOfLivesPopup(OutOfLivesReferral.Rematch))),
                OutOfLivesReferral.Rematch);
        }

        public virtual void ResumeGame(long gameId)
        {
            WithEnoughLivesDoActionInAGame(() => resumeGame(gameId)
                    .Do(gameResumed => gameResumed
                        .IfPlayable(OpenGameInMyTurn)
                        .IfNotEnoughLives(() => ShowOutOfLivesPopup(OutOfLivesReferral.TakeTurn))),
                OutOfLivesReferral.TakeTurn);
        }

        /// <summary>
        /// The game was already fetched when the invitation popup opened. The server's playable or
        /// not-enough-lives result decides between opening it and showing the AcceptGame popup.
        /// </summary>
        public virtual void OnAcceptGameInvitation(GameInMyTurn game)
        {
            HideBanner();
            IDisposable disposable = Observable.ReturnUnit().Subscribe(unit => game
                .IfPlayable(OpenGameInMyTurn)
                .IfNotEnoughLives(() => ShowOutOfLivesPopup(OutOfLivesReferral.AcceptGame)));
            subscriptions.Add(disposable);
        }

        public virtual void OnRejectGameInvitation(long gameId)
        {
            // The reject request runs under the background spinner, and the dashboard is refreshed
            // once it completes so the rejected game leaves the list.
            rejectGameInvitation(gameId)
                .SubscribeToCompletion(RefreshDashboard);
        }

        public virtual void Hide()
        {
            // The view-dependent teardown runs only if the view was ever built. Calling Hide
            // before Present therefore only disposes the subscriptions.
            if (lazyView.IsInstantiated())
            {
                UnsubscribeToNotificationsFromDock();
                HideBanner();
                GetView().Hide();
                dockWidgetPresenter.Hide();
                userHeaderPresenter.Hide();
            }

            // Disposing ends the periodic refresh, the first load and any pending game requests
            // started while the screen was shown.
            subscriptions.Dispose();
        }

        public Type GetViewType()
        {
            return typeof(UnityGamesView);
        }

        /// <summary>
        /// Shared lives check for game-starting actions. With no life left, only the popup with the
        /// given referral is shown; otherwise the banner is hidden and the action runs at once.
        /// </summary>
        private void WithEnoughLivesDoActionInAGame(Action doAction, OutOfLivesReferral outOfLivesReferral)
        {
            if (!hasEnoughLivesToPlay())
            {
                ShowOutOfLivesPopup(outOfLivesReferral);
                return;
            }

            HideBanner();
            doAction();
        }

        /// <summary>
        /// Works the same as the Action overload, but subscribes to the returned game observable
        /// and tracks that subscription so Hide can cancel it.
        /// </summary>
        private void WithEnoughLivesDoActionInAGame(Func<IObservable<GameInMyTurn>> gameInMyTurnAction,
            OutOfLivesReferral outOfLivesReferral)
        {
            if (!hasEnoughLivesToPlay())
            {
                ShowOutOfLivesPopup(outOfLivesReferral);
                return;
            }

            HideBanner();
            IDisposable disposable = gameInMyTurnAction().Subscribe();
            subscriptions.Add(disposable);
        }

        private void SubscribeToNotificationsFromDock()
        {
            // Detached again in Hide through UnsubscribeToNotificationsFromDock.
            dockWidgetPresenter.OnGamesUpdatedFromNotification += ShowGames;
        }

        private void UnsubscribeToNotificationsFromDock()
        {
            dockWidgetPresenter.OnGamesUpdatedFromNotification -= ShowGames;
        }

        private void HideBanner()
        {
            bannerService.Hide();
        }

        private void ShowBanner()
        {
            bannerService.Show();
        }
    }
}
