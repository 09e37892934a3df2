/*
 * Drives the home screen's social panel. It fills up to 20 item widgets, created up front, from a
 * friends request shown behind the loader, relays item clicks through OnPlayUser, and builds and
 * shares an invitation link. Present stores the caller's Disposer and adds each load's
 * subscription to it; a successful account link reruns Present with that same Disposer. Sharing
 * first asks DynamicLinks for a short link, then passes the translated title plus that link to the
 * share delegate, or the long link if the request failed or was cancelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.Authentication.Presentation;
using Garvotor.Fenix.Friends.Core.Actions;
using Garvotor.Fenix.Home.Infrastructure;
using Garvotor.Fenix.Loader.Presentation;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Translation;
using Garvotor.Utilities.Rx;
using Firebase.DynamicLinks;
using UniRx;
using UnityEngine;

namespace Garvotor.Fenix.Home.Presentation
{
    public class SocialWidgetPresenter
    {
        /// <summary>
        /// Format string with a single {0} placeholder, which GetShareLongLink fills with the
        /// player id.
        /// </summary>
        private const string ShareLongUrl = "https://links.example/?apn=com.example.game&ibi=com.example.game&isi=APP_STORE_ID&efr=1&link=http://www.game.example/?invitationId={0}";

        /// <summary>
        /// Serves both as the number of item widgets created in the constructor and as the cap
        /// applied to every friends list, so ShowFriends never indexes past userItems.
        /// </summary>
        private const int SocialUserCount = 20;
        private readonly SocialWidget view;
        private readonly LinkAccountPresenter linkPresenter;
        private readonly PlayerDetails playerDetails;
        private readonly LoaderView loader;

        private readonly Func<IObservable<List<UserProfile>>> getFriends;

        private readonly List<SocialWidgetItem> userItems;
        private readonly Action<string> share;
        private readonly Func<bool> isAppSharerEnabled;
        private readonly string shareTitle;

        private Disposer subscriptions;

        protected SocialWidgetPresenter()
        {
        }

        public SocialWidgetPresenter(SocialWidget view, LinkAccountPresenterFactory linkAccountPresenterFactory,
            GetFriends getFriends, PlayerDetails playerDetails, Share share, FeatureChecker featureChecker,
            Translator translator, LoaderView loader)
        {
            this.view = view;
            this.playerDetails = playerDetails;
            this.loader = loader;
            this.share = share.Text;
            this.view.ShareApp += ShareApp;

            // Wrapped in a delegate so each Present call starts a new request, which stays behind
            // the loader while it runs.
            this.getFriends =
                () => Loader.Presentation.Loader.ShowLoading(getFriends.Execute(), loader, null);

            linkPresenter = linkAccountPresenterFactory.Create(this.view.GetLinkAccountWidget());
            linkPresenter.OnLinkSuccess += OnLinkSuccess;

            userItems = view.InstantiateUserItems(SocialUserCount);
            // Every item's click is relayed unchanged through this presenter's OnPlayUser event.
            userItems.ForEach(item => { item.OnClick += profile => OnPlayUser.Invoke(profile); });

            isAppSharerEnabled = featureChecker.IsAppSharerEnable;
            // The title is translated once here and ends in a newline, so the link follows on its
            // own line in the shared text.
            shareTitle = translator.Translate("TID_invite_tc2") + "\n";
        }

        public event Action<UserProfile> OnPlayUser;

        private void OnLinkSuccess()
        {
            // Reuses the Disposer from the last Present call, so the reload after linking is
            // disposed together with the earlier loads.
            Present(subscriptions);
        }

        public virtual void Present(Disposer subscriptions)
        {
            this.subscriptions = subscriptions;

            // Hides every item first, so friends from an earlier load that the new list does not
            // cover disappear.
            Reset();

            // Example: 35 friends returned -> Take keeps the first 20 and fills every item; 3
            // friends -> items 0 to 2 are shown and the rest stay hidden from Reset.
            var disposable = getFriends()
                .Subscribe(friends => { PresentFriends(friends.Take(SocialUserCount).ToList()); });

            subscriptions.Add(disposable);
        }

        private void PresentFriends(ICollection<UserProfile> friends)
        {
            ShowFriends(friends);
        }

        private void ShowFriends(IEnumerable<UserProfile> friends)
        {
            // The invites section follows the app-sharer feature flag; the connect section shows
            // only when the player is not social.
            view.Show(isAppSharerEnabled(), !playerDetails.IsSocial());
            var index = 0;
            foreach (var friend in friends)
            {
                userItems[index].Show(friend);
                index++;
            }
        }

        private void Reset()
        {
            userItems.ForEach(item => item.Hide());
        }

        private void ShareApp()
        {
            // Ended in ShareLink on both the success and the failure path.
            loader.Begin();

            var shareLongLink = GetShareLongLink();
            // The continuation runs when the task finishes, scheduled back on Unity's main thread.
            DynamicLinks.GetShortLinkAsync(shareLongLink, new DynamicLinkOptions
            {
                PathLength = DynamicLinkPathLength.Short
            }).ContinueWith(task => { ShareLink(task, shareLongLink); },
                System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void ShareLink(System.Threading.Tasks.Task<ShortDynamicLink> task, Uri shareLongLink)
        {
            // On failure or cancellation the long link is shared instead, so the invite still goes
            // out.
            if (task.IsCanceled || task.IsFaulted)
            {
                loader.End();
                share(shareTitle + shareLongLink);
                return;
            }

            loader.End();
            share(shareTitle + task.Result.Url);
        }

        private Uri GetShareLongLink()
        {
            // The player's id, as a string, fills the link's placeholder.
            var playerId = playerDetails.GetId().Value.ToString();
            return new Uri(string.Format(ShareLongUrl, playerId));
        }
    }
}
