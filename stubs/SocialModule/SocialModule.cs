// Stand-in for the social module library (teams, chat, ranking, item requests): only the members this game calls.
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using ItemRequests;
using SocialModule.Core.Domain.Events;
using SocialModule.Core.Infraestructure.Connection;
using UnityEngine;
using UsersRanking;
using Rx = System.Reactive.Linq.Observable;

namespace SocialModule.Presentation
{
    /// <summary>Builder and static entry point of the module. No backend here: its streams emit what is raised below.</summary>
    public class SocialModule
    {
        public static string UserId { get; private set; }
        public static string Username { get; private set; }
        public static RectTransform PopupContainer { get; private set; }
        public static Func<IObservable<string>> ItemIdProvider { get; private set; }

        public string AppCode { get; private set; }
        public string Location { get; private set; }
        public bool Initialized { get; private set; }

        public static SocialModule WithAppCode(string appCode)
        {
            return new SocialModule { AppCode = appCode };
        }

        // Settings for the chat/teams backend, which is not rebuilt here: accepted and not used.
        public SocialModule InternetNotifier(InternetNotifier notifier) => this;
        public SocialModule ChatEndpoint(string endpoint) => this;
        public SocialModule ClanEndpoint(string endpoint) => this;
        public SocialModule LogState(Garvotor.Utils.Log.State state) => this;
        public SocialModule ChatBottomOffset(float offset) => this;
        public SocialModule ItemRequest(ItemRequestModule module) => this;
        public SocialModule UserRanking(UserRankingModule module) => this;
        public SocialModule HideRankingScore() => this;
        public SocialModule HideRankingAvatar() => this;
        public void Init() { Initialized = true; }
        public void UserLocation(string location) { Location = location; }

        public static void SetPopupContainer(RectTransform container) { PopupContainer = container; }
        public static void Connect(string userId, string sessionCookie) { UserId = userId; }
        public static void Disconnect() { UserId = null; }
        public static void SetUsername(string username) { Username = username; }
        public static void ItemToRequestIdProvider(Func<IObservable<string>> provider) { ItemIdProvider = provider; }

        /// <summary>Item requests the player made to the team, by item id.</summary>
        public static readonly List<string> RequestedItems = new List<string>();

        /// <summary>Asks the game which item to request; the game may answer nothing (no request).</summary>
        public static void RequestItem(Action<string> requested)
        {
            ItemIdProvider().Subscribe(itemId =>
            {
                RequestedItems.Add(itemId);
                requested(itemId);
            });
        }

        /// <summary>Puts the module's screen under the container; its tabs come with it.</summary>
        public static SocialModuleLifeCycleScreen AddToParent(RectTransform parent)
        {
            var screen = new GameObject("SocialModuleScreen");
            screen.transform.SetParent(parent, false);
            screen.AddComponent<Tabs.SocialModuleTabsScreenController>();
            return screen.AddComponent<SocialModuleLifeCycleScreen>();
        }

        // No rankings backend here: nothing is added to the containers.
        public static void ShowPlayerRanking(Transform container, Action onShown) { }
        public static void ShowClanRanking(Transform container, Action onShown) { }

        // The chat/teams backend is not rebuilt: what it would report is raised through these.
        public static readonly Subject<bool> UserHasClan = new Subject<bool>();
        public static readonly Subject<int> UnreadConversations = new Subject<int>();
        public static readonly Subject<int> UnreadItemRequests = new Subject<int>();
        public static readonly Subject<ContributionToClaimEvent> ContributionsToClaim = new Subject<ContributionToClaimEvent>();

        public static IObservable<AnalyticsEvent> ObserveAnalyticsEvents() => Rx.Never<AnalyticsEvent>();
        public static IObservable<bool> ObserveUserHasClanUpdates() => UserHasClan;
        public static IObservable<int> ObserveUnreadConversationsCount() => UnreadConversations;
        public static IObservable<int> ObserveUnreadItemRequestCount() => UnreadItemRequests;
        public static IObservable<ContributionToClaimEvent> ObserveContributionsToClaimAsRequester() => ContributionsToClaim;
    }
}
