/*
 * Builds search results as FriendWidget rows, placing each user under a Friends or Other container
 * and relaying each row's play click as OnPlay with that user's profile. Show wipes earlier
 * results before activating. ShowUsersWithHeader can be called once per header to append rows. A
 * container is shown only while it holds at least one result. The total across both headers is
 * capped at MaxFriends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.Friends.Presentation;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Utilities.Rx;
using UnityEngine;

namespace Garvotor.Fenix.Friends.UnityDelivery
{
    public class UnitySearchResultsWidget : MonoBehaviour, SearchResultsWidget
    {
        /// <summary>
        /// The cap counts both headers together. With 45 friends already shown, a call with 10
        /// other users adds only 5.
        /// </summary>
        private const int MaxFriends = 50;
        [SerializeField] private FriendWidget friendWidgetPrefab;
        [SerializeField] private Transform friendContainer;
        [SerializeField] private Transform otherContainer;

        private readonly List<SearchResult> searchResults = new List<SearchResult>();
        private readonly Disposer subscriptions = new Disposer();
        public event Action<UserProfile> OnPlay;

        public void Show()
        {
            ClearResults();
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            subscriptions.Dispose();
            gameObject.SetActive(false);
        }

        public void ShowUsersWithHeader(List<UserProfile> users, Header header)
        {
            foreach (var user in users)
            {
                AddFriend(user, header);
            }
        }

        private void AddFriend(UserProfile friend, Header header)
        {
            if (searchResults.Count >= MaxFriends)
            {
                return;
            }

            var widget = Instantiate(friendWidgetPrefab);
            SetParent(widget.transform, header);

            widget.Bind(friend);
            // This is subscribed after Bind, because Bind removes every listener on the play
            // button.
            widget.OnPlay += () => OnPlay(friend);

            searchResults.Add(new SearchResult
            {
                header = header,
                widget = widget,
            });

            RefreshVisibleContainers();
        }

        private void RefreshVisibleContainers()
        {
            friendContainer.gameObject.SetActive(IsThereAnyWidgetWithMode(Header.Friends));
            otherContainer.gameObject.SetActive(IsThereAnyWidgetWithMode(Header.Other));
        }

        private bool IsThereAnyWidgetWithMode(Header header)
        {
            return searchResults.FirstOrDefault(result => result.header == header) != null;
        }

        private void SetParent(Transform widget, Header mode)
        {
            Transform container;
            switch (mode)
            {
                case Header.Friends:
                    container = friendContainer;
                    break;
                case Header.Other:
                    container = otherContainer;
                    break;
                default:
                    // Any Header value other than Friends and Other throws here, before the row is
                    // bound or recorded.
                    throw new IndexOutOfRangeException();
            }

            widget.SetParent(container, false);
            container.gameObject.SetActive(true);
        }

        private void ClearResults()
        {
            subscriptions.Dispose();
            // Each row is destroyed and the list is emptied, so the MaxFriends count starts again
            // from zero.
            searchResults.ForEach(result => Destroy(result.widget.gameObject));
            searchResults.Clear();
            friendContainer.gameObject.SetActive(false);
            otherContainer.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Pairs a row widget with the header it was placed under, so container visibility can be
    /// recomputed from the list.
    /// </summary>
    public class SearchResult
    {
        public Header header;
        public FriendWidget widget;
    }
}
