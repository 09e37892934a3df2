/*
 * Runs the friends screen. Present paints an empty list, then loads friends behind the loader and
 * paints them through a recycler scroll that calls back per row. Typing fires Filter: an empty
 * query reloads the friend list, and any other query shows a local friend filter and a server user
 * search under separate headers in the search results widget. Pressing play checks for a life,
 * fetches the player's games and requests a game against the friend. When the result is playable,
 * it hides this screen and resumes the board. Friend loads and game creation are tracked in
 * subscriptions and searches in searchSubscriptions; Hide disposes both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.ClassicMode.Core.Actions;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.ClassicMode.Presentation;
using Garvotor.Fenix.Dock.Presentation;
using Garvotor.Fenix.Friends.Core.Actions;
using Garvotor.Fenix.Friends.UnityDelivery;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Inventory.Presentation;
using Garvotor.Fenix.Loader.Presentation;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Authentication.Presentation;
using Garvotor.Fenix.Shared.Core;
using static Garvotor.Fenix.Shared.Infrastructure.Metrics;
using Garvotor.Fenix.Shared.Presentation;
using Garvotor.Fenix.Shared.UnityDelivery.Widgets.Scroll;
using Garvotor.Utilities.Rx;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.Friends.Presentation
{
    public class FriendsPresenter : Hideable
    {
        private readonly Func<IObservable<List<UserProfile>>> getFriends;
        private readonly FriendsView view;
        private readonly Func<string, IObservable<List<UserProfile>>> searchUsers;

        private readonly Func<long, int, IObservable<GameInMyTurn>> createGameAgainstOpponent;
        private readonly Func<string, IObservable<List<UserProfile>>> filterFriends;
        private readonly Func<IObservable<List<GameSummary>>> retrieveGames;
        private readonly Disposer subscriptions;
        private readonly Disposer searchSubscriptions;
        private readonly BoardPresenter boardPresenter;
        private readonly OutOfLivesPresenter outOfLivesPresenter;
        private readonly DockWidgetPresenter dockWidgetPresenter;
        private readonly SearchResultsWidget searchResultsWidget;
        private readonly RecyclerScrollPresenter<FriendWidget> friendsScrollPresenter;
        private readonly LinkAccountPresenter linkPresenter;
        private readonly Func<bool> hasEnoughLivesToPlay;
        /// <summary>
        /// Rows currently shown by the scroll; row painting indexes into it, so it must be set
        /// before the scroll paints.
        /// </summary>
        private List<UserProfile> friendProfiles;

        protected FriendsPresenter()
        {
        }

        public FriendsPresenter(GetFriends getFriends,
            CreateGameAgainstOpponent createGameAgainstOpponent, SearchFriends searchFriends,
            SearchUsers searchUsers, RetrieveGames retrieveGamesAction, HasEnoughCurrency hasEnoughCurrency,
            FriendsView view,
            BoardPresenter boardPresenter, OutOfLivesPresenter outOfLivesPresenter,
            DockWidgetPresenter dockWidgetPresenter, LoaderView loader,
            LinkAccountPresenterFactory linkAccountPresenterFactory,
            RecyclerScrollPresenterFactory recyclerScrollPresenterFactory)
        {
            // Wrapping in ShowLoading shows the loader while friends are fetched.
            this.getFriends = () => Loader.Presentation.Loader.ShowLoading(getFriends.Execute(), loader);
            this.createGameAgainstOpponent =
                (opponentId, request) => Loader.Presentation.Loader.ShowLoading(createGameAgainstOpponent.Execute(opponentId,
                    GameAgainstFriendLocation.SocialTab), loader);
            this.filterFriends = searchFriends.Execute;
            this.searchUsers = searchUsers.Execute;
            this.boardPresenter = boardPresenter;
            this.outOfLivesPresenter = outOfLivesPresenter;
            this.dockWidgetPresenter = dockWidgetPresenter;
            this.retrieveGames = retrieveGamesAction.Execute;
            // Play needs at least one life.
            this.hasEnoughLivesToPlay = () => hasEnoughCurrency.Execute(Currency.Lives, 1);
            this.view = view;
            this.view.OnFilter += Filter;
            this.view.OnSearchClear += view.ClearInput;
            linkPresenter = linkAccountPresenterFactory.Create(this.view.GetLinkWidget());
            linkPresenter.OnLinkSuccess += OnLinkSuccess;
            // The scroll calls PaintFriendWidgetAtIndex for each visible row.
            friendsScrollPresenter = recyclerScrollPresenterFactory.Create<FriendWidget>(this.view.GetFriendsScrollView(), PaintFriendWidgetAtIndex);
            searchResultsWidget = this.view.GetSearchResultsWidget();
            searchResultsWidget.OnPlay += OnPlayEvent;
            subscriptions = new Disposer();
            searchSubscriptions = new Disposer();
        }

        public virtual void Present()
        {
            // Painting an empty list first sets friendProfiles before the scroll can paint rows
            // and clears any earlier search state, so stale rows don't show while the fetch runs.
            ShowFriends(new List<UserProfile>());
            linkPresenter.Present(LinkSocialAccountLocation.Friends);
            
            UpdateFriends();
            view.Show();
            dockWidgetPresenter.Present(DockLocation.Friends);
        }

        private void ShowFriends(List<UserProfile> friends)
        {
            friendProfiles = friends;
            view.ClearInput();
            searchResultsWidget.Hide();
            friendsScrollPresenter.Show(friendProfiles.Count, 0);
            // The characters image appears only when there are no friends.
            view.ToggleCharactersImage(friends.IsEmpty());
        }

        private void ShowSearchResults(IObservable<List<UserProfile>> filteredFriends,
            IObservable<List<UserProfile>> searchedUsers)
        {
            friendsScrollPresenter.Hide();
            searchResultsWidget.Show();
            // Each stream fills its own header, so local friend matches and server results show
            // independently as each arrives.
            var filteredSubscription = filteredFriends.Subscribe(friends =>
                searchResultsWidget.ShowUsersWithHeader(friends, Header.Friends));
            var searchedUsersSubscription = searchedUsers.Subscribe(users =>
                searchResultsWidget.ShowUsersWithHeader(users, Header.Other));

            // Both streams go into searchSubscriptions, so a new query or Hide cancels any search
            // still in flight.
            searchSubscriptions.Add(filteredSubscription);
            searchSubscriptions.Add(searchedUsersSubscription);
        }

        public virtual void Hide()
        {
            view.Hide();
            // Disposing cancels pending friend loads, game creation and searches, so none can
            // paint or open the board after the screen is hidden.
            subscriptions.Dispose();
            searchSubscriptions.Dispose();
            linkPresenter.Hide();
            dockWidgetPresenter.Hide();
        }

        public Type GetViewType()
        {
            return typeof(FriendsView);
        }

        private void UpdateFriends()
        {
            // Replaces the whole list on each emission; ToList gives ShowFriends its own copy.
            var updateFriendsSubscription = getFriends().Subscribe(friends =>
                ShowFriends(friends.ToList())
            );
            subscriptions.Add(updateFriendsSubscription);
        }

        private void OnLinkSuccess()
        {
            linkPresenter.Hide();
            UpdateFriends();
        }
        
        public void OnPlayEvent(UserProfile friend)
        {
            // Without a life, the out-of-lives popup opens instead of creating a game.
            if (!hasEnoughLivesToPlay())
                ShowOutOfLivesPopup();
            else
                CreateGameAgainstFriend(friend);
        }
        
        private void CreateGameAgainstFriend(UserProfile friend)
        {
            if (!hasEnoughLivesToPlay())
            {
                ShowOutOfLivesPopup();
                return;
            }
            
            // Fetches the games first, counts those whose outcome has no end reason and passes
            // that count with the friend's id to the create-game call; the board opens only if
            // IfPlayable finds the new game playable.
            var createGameSubscription = retrieveGames().SelectMany(games =>
                    createGameAgainstOpponent(friend.Id,
                        games.Where(game => game.Outcome.EndReason.IsNothing()).ToList().Count))
                .Subscribe(game =>
                    game.IfPlayable(
                        (gameState, step) => PresentBoard(gameState, step)
                    ));
            subscriptions.Add(createGameSubscription);
        }
		
        private void ShowOutOfLivesPopup()
        {
            outOfLivesPresenter.Present(OutOfLivesReferral.SocialTab);
        }

        private void PresentBoard(GameState gameState, Step step)
        {
            // Hiding first disposes this presenter's subscriptions, so no friend load or search
            // can repaint the screen behind the board.
            Hide();
            boardPresenter.ResumeInMyTurn(gameState, step);
        }

        public void Filter(string query)
        {
            // Cancels the previous query's search before starting a new one, so late results from
            // an old query can't overwrite the current ones.
            searchSubscriptions.Dispose();
            var filteredFriends = filterFriends(query);
            if (query.IsEmpty())
            {
                // An empty query returns to the full friend list, fetched through getFriends,
                // which shows the loader.
                UpdateFriends();
            }
            else
            {
                // The characters image follows the server search results, showing when the search
                // finds nobody.
                var searchedUsers = searchUsers(query).Do(ToggleCharactersImage);
                ShowSearchResults(filteredFriends, searchedUsers);
            }
        }

        private void ToggleCharactersImage(IEnumerable<UserProfile> users)
        {
            view.ToggleCharactersImage(users.IsEmpty());
        }

        private void PaintFriendWidgetAtIndex(FriendWidget widget, int index, bool paint)
        {
            // Rows past the end of friendProfiles are deactivated rather than bound.
            if (index >= friendProfiles.Count)
            {
                widget.gameObject.SetActive(false);
            }
            else
            {
                widget.gameObject.SetActive(true);
                // Binds the profile and routes the widget's play button to the same lives check as
                // the search results.
                widget.Bind(friendProfiles[index], index);
                widget.OnPlay += () => OnPlayEvent(friendProfiles[index]);
            }
        }
    }
}
