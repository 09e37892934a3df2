/*
 * Listens for Firebase dynamic links and, when a link's query string carries an invitationId,
 * parses it as a long and raises OnInvitationConfirm with it. Start subscribes to the link event
 * and OnDestroy unsubscribes. The initialized flag makes links that arrive without a successful
 * subscription get ignored. Setup must supply metrics before Start or any link, because failures
 * in subscribing or parsing are caught and reported there.
 */
using System;
using System.Text.RegularExpressions;
using Garvotor.Collections;
using Garvotor.Fenix.Shared.Infrastructure;
using Firebase.DynamicLinks;
using Functional.Maybe;
using UnityEngine;

namespace Garvotor.Fenix.Friends.UnityDelivery
{
    public class UnityFriendInvitationReceiver : MonoBehaviour, FriendInvitationReceiver
    {
        /// <summary>
        /// Captures each key, which starts with a word character followed by word characters or
        /// dots, and its value up to the next ? or &amp;. For "/x?invitationId=42&amp;a=b" this
        /// yields invitationId=42 and a=b.
        /// </summary>
        private static readonly Regex regex = new Regex("[?&](\\w[\\w.]*)=([^?&]+)");
        private Metrics metrics;
        private bool initialized;

        public event Action<long> OnInvitationConfirm;

        private void Start()
        {
            try
            {
                DynamicLinks.DynamicLinkReceived += OnDynamicLink;
                initialized = true;
            }
            catch (Exception e)
            {
                metrics.GenericError("Dynamic Links Error", "Could not prepare dynamicLinkReceived: " + e.Message);
                initialized = false;
            }
        }

        public void Setup(Metrics metrics)
        {
            this.metrics = metrics;
        }

        private void OnDynamicLink(object sender, EventArgs args)
        {
            if (!initialized)
            {
                return;
            }

            try
            {
                ConfirmDynamicLink(args);
            }
            catch (Exception e)
            {
                metrics.GenericError("Dynamic Links Error", e.Message);
            }
        }

        private void ConfirmDynamicLink(EventArgs args)
        {
            if (!(args as ReceivedDynamicLinkEventArgs).ToMaybe().HasValue)
            {
                return;
            }

            var dynamicLinkEvent = args as ReceivedDynamicLinkEventArgs;
            var parsedDynamicLink = ParseQueryString(dynamicLinkEvent.ReceivedDynamicLink.Url);

            parsedDynamicLink.Get("invitationId")
                .Select(long.Parse)
                .Do(friendId => OnInvitationConfirm(friendId));
        }

        private Map<string, string> ParseQueryString(Uri uri)
        {
            var match = regex.Match(uri.PathAndQuery);
            var params1 = new System.Collections.Generic.Dictionary<string, string>();
            while (match.Success)
            {
                // Dictionary.Add throws on a repeated key, and OnDynamicLink catches and reports
                // that exception.
                params1.Add(match.Groups[1].Value, match.Groups[2].Value);
                match = match.NextMatch();
            }

            return params1.ToMap();
        }

        private void OnDestroy()
        {
            DynamicLinks.DynamicLinkReceived -= OnDynamicLink;
        }
    }
}
