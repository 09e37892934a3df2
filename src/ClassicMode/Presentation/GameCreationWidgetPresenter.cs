/*
 * Runs the new-game widget: it lists up to 19 opponents from the friend list or a search, lets the
 * player pick one or keep the random opponent, and starts a game against the picked user or a
 * random one. Every request's subscription goes into one Disposer, which Reset disposes before
 * each new load and Hide disposes on close. A created game reaches listeners through
 * OnNewGameCreated, and the language label is refreshed whenever the language modal closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.ClassicMode.Core.Actions;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.ClassicMode.Presentation.Modals;
using Garvotor.Fenix.Friends.Core.Actions;
using Garvotor.Fenix.Loader.Presentation;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Utilities.Rx;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.ClassicMode.Presentation {
    public class GameCreationWidgetPresenter {
        public event Action<GameState, Step> OnNewGameCreated;

        private readonly GameCreationWidget view;
        private readonly LanguageSelectionModalPresenter languageSelectionModal;
        private readonly Func<IObservable<GameInMyTurn>> createGame;
        private readonly List<OponentWidgetItem> oponentItems;
        private readonly Func<IObservable<List<UserProfile>>> getFriends;
        private readonly Func<long, IObservable<GameInMyTurn>> createGameAgainstOpponent;
        private readonly Func<string, IObservable<List<UserProfile>>> searchUsers;
        private readonly Func<string, IObservable<List<UserProfile>>> filterFriends;
        private readonly GameLanguageService gameLanguageService;
        private readonly FeatureChecker featureChecker;
        private readonly LoaderView loader;
        private readonly Disposer subscriptions = Disposer.Create();
        
        /// <summary>
        /// Nothing means the random opponent is chosen; CreateGame branches on this to pick which
        /// game to create.
        /// </summary>
        private Maybe<OponentWidgetItem> selectedOponentItem;
        /// <summary>
        /// The number of opponent items instantiated in the constructor, and the cap ShowFriends
        /// applies to any result list.
        /// </summary>
        private const int AmountOfOponents = 19;

        protected GameCreationWidgetPresenter() { }

        public GameCreationWidgetPresenter(
            GameCreationWidget view,
            LanguageSelectionModalPresenter languageSelectionModal,
            CreateGame createGameAction,
            CreateGameAgainstOpponent createGameAgainstOpponentAction,
            GetFriends getFriendsAction,
            Translation.Translator translator,
            GameLanguageService gameLanguageService,
            SearchUsers searchUsers,
            SearchFriends searchFriendsAction,
            FeatureChecker featureChecker,
            LoaderView loader) {
            this.view = view;
            this.languageSelectionModal = languageSelectionModal;
            this.gameLanguageService = gameLanguageService;
            this.featureChecker = featureChecker;
            this.loader = loader;
            // Only getFriends, createGame and createGameAgainstOpponent wrap their requests in the
            // loader here; user search adds it where FilterUsers calls it, and friend filtering
            // shows none.
            filterFriends = searchFriendsAction.Execute;
            getFriends = () => getFriendsAction.Execute()
                .ShowLoading(loader);
            this.searchUsers = searchUsers.Execute;
            createGame = () => createGameAction.Execute()
                .ShowLoading(loader);
            // Games created against a picked user are always reported with the dashboard
            // friends-list location.
            createGameAgainstOpponent = (opponentId) => createGameAgainstOpponentAction.Execute(opponentId, Shared.Infrastructure.Metrics.GameAgainstFriendLocation.DashboardFriendsList)
                .ShowLoading(loader);
            view.OnCreateGame += CreateGame;
            view.OnFilter += Filter;
            view.OnRandomOponent += DeselectOponent;
            view.OnLanguageSelected += OpenLanguagePopup;
            languageSelectionModal.OnClose += UpdateSelectedLanguage;
            // The items are made once and reused: listing only shows or hides them, and each
            // item's click goes to SelectOponent.
            oponentItems = view.InstantiateOponentItems(AmountOfOponents);
            oponentItems.ForEach(item => item.OnClick += SelectOponent);
        }

        private void OpenLanguagePopup() {
            languageSelectionModal.Present();
        }

        public void Filter(string query) {
            if (featureChecker.IsSearchUsersEnabled())
            {
                FilterUsers(query);
            }
            else
            {
                FilterFriends(query);
            }
        }

        /// <summary>
        /// Clears the random choice and the previous pick's item before marking this one and
        /// storing it.
        /// </summary>
        public void SelectOponent(OponentWidgetItem oponentItem) {
            view.DeselectRandomOponent();
            DeselectOponent();
            oponentItem.Select();
            selectedOponentItem = oponentItem.ToMaybe();
        }

        public void PlayAgainstOpponent(long userId) {
            var subscription = createGameAgainstOpponent(userId)
                .Subscribe(PresentNewGame);
            subscriptions.Add(subscription);
        }

        /// <summary>
        /// Reset hides all items and clears the selection before the widget is shown, so each
        /// opening starts on the random opponent with the friend list reloaded.
        /// </summary>
        public virtual void Present() {
            Reset();
            view.ResetSearchText();
            view.Show();
            view.SelectRandomOponent();
            UpdateSelectedLanguage();
            PresentFriends();
        }

        private void UpdateSelectedLanguage() {
            var languageCode = gameLanguageService.GetForClassicMode();
            // Assumes the code stored for classic mode is a key of the supported-languages map;
            // the looked-up text is what the label shows.
            var languageText = gameLanguageService.SupportedLanguagesByCode()[languageCode];
            view.SetLanguageString(languageText);
        }

        public void CreateRandomGame() {
            var subscription = createGame()
                .Subscribe(PresentNewGame, exception => { });
            subscriptions.Add(subscription);
        }

        public virtual void Hide() {
            view.Hide();
            subscriptions.Dispose();
        }

        /// <summary>
        /// Traced: an empty query resets, loads the full friend list, then returns because its
        /// length is below 3; "ab" only resets, leaving every item hidden; "abc" and longer run the
        /// user search behind the loader.
        /// </summary>
        private void FilterUsers(string query) {
            Reset();

            if (query.IsEmpty())
            {
                PresentFriends();
            }

            if (query.Length < 3)
            {
                return;
            }
            var subscription = searchUsers(query)
                .ShowLoading(loader)
                .Subscribe(ShowFriends);
            subscriptions.Add(subscription);
        }
        
        private void FilterFriends(string query) {
            Reset();

            var restResult = filterFriends(query);
            // An empty query shows the unfiltered friend list; any other query shows the filtered
            // result with no length minimum, unlike the user search.
            if (query.IsEmpty())
            {
                PresentFriends();
            }
            else
            {
                var subscription = restResult.Subscribe(ShowFriends);
                subscriptions.Add(subscription);
            }
        }

        private void Reset() {
            DeselectOponent();
            // Hiding every item here lets ShowFriends only show the first results; items past them
            // stay hidden.
            oponentItems.ForEach(item => item.Hide());
            subscriptions.Dispose();
        }

        private void ShowFriends(IEnumerable<UserProfile> friends) {
            // Take caps the list at 19 to match the items asked for; with 5 results items 0 to 4
            // show and 5 to 18 stay hidden, with 30 only the first 19 show.
            var friendsToShow = friends.Take(AmountOfOponents).ToList();
            var i = 0;
            foreach (var friend in friendsToShow) {
                oponentItems[i].Show(friend);
                i++;
            }
        }

        private void DeselectOponent() {
            selectedOponentItem.Do(item => item.Deselect());
            selectedOponentItem = Maybe<OponentWidgetItem>.Nothing;
        }

        private void CreateGame()
        {
            // With a picked item, starts a game against its user id; with Nothing, creates a
            // random game.
            selectedOponentItem
                .Do(selectedItem => PlayAgainstOpponent(selectedItem.GetUserId()))
                .DoWhenAbsent(CreateRandomGame);
        }

        private void PresentFriends()
        {
            var subscription = getFriends().Subscribe(ShowFriends);
            subscriptions.Add(subscription);
        }

        private void PresentNewGame(GameInMyTurn gameInMyTurn)
        {
            gameInMyTurn.IfPlayable(OnNewGameCreated);
        }
    }
}
