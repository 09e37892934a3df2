/*
 * Wraps Firebase Messaging events as observables. Register emits each device token and remembers
 * the latest one. The two notification streams split incoming messages by whether the user opened
 * them. Each message's data becomes a Notification, with a default value when a field is missing
 * or unreadable.
 */
using System;
using System.Collections.Generic;
using Garvotor.Fenix.Notifications.Core;
using Firebase.Messaging;
using Functional.Maybe;
using System.Reactive.Linq;

namespace Garvotor.Fenix.Notifications.Infrastructure
{
    /// <summary>
    /// Push through Firebase Cloud Messaging: the device token is the registration data, and each
    /// message carries the reason and the game id in its data.
    /// </summary>
    public class AndroidPushNotifications : PushNotifications
    {
        /// <summary>
        /// Stays Nothing until Register is subscribed and a token arrives; GetRegistrationData
        /// reads it without waiting.
        /// </summary>
        private Maybe<string> registrationData = Maybe<string>.Nothing;

        public IObservable<string> Register()
        {
            // The handler is attached on subscribe and removed on dispose, so tokens are recorded
            // only while a subscription is live.
            return Observable.FromEventPattern<TokenReceivedEventArgs>(
                    handler => FirebaseMessaging.TokenReceived += handler,
                    handler => FirebaseMessaging.TokenReceived -= handler)
                .Select(token => token.EventArgs.Token)
                .Do(token => registrationData = token.ToMaybe());
        }

        public Maybe<string> GetRegistrationData()
        {
            return registrationData;
        }

        public IObservable<Notification> TappedNotifications()
        {
            return Messages(true);
        }

        public IObservable<Notification> ForegroundNotifications()
        {
            return Messages(false);
        }

        /// <summary>
        /// Each subscription attaches its own handler, so both streams see every message and keep
        /// only those with the matching NotificationOpened value.
        /// </summary>
        private static IObservable<Notification> Messages(bool opened)
        {
            return Observable.FromEventPattern<MessageReceivedEventArgs>(
                    handler => FirebaseMessaging.MessageReceived += handler,
                    handler => FirebaseMessaging.MessageReceived -= handler)
                .Select(message => message.EventArgs.Message)
                .Where(message => message.NotificationOpened == opened)
                .Select(message => new Notification(Reason(message.Data), GameId(message.Data)));
        }

        private static NotificationReason Reason(IDictionary<string, string> data)
        {
            // Underscores are dropped and case is ignored, so "your_turn" parses as YourTurn; a
            // missing or unknown reason gives Other.
            return data.TryGetValue("reason", out var reason)
                   && Enum.TryParse(reason.Replace("_", ""), true, out NotificationReason parsed)
                ? parsed
                : NotificationReason.Other;
        }

        private static long GameId(IDictionary<string, string> data)
        {
            // A missing or non-numeric game_id gives 0.
            return data.TryGetValue("game_id", out var id) && long.TryParse(id, out var gameId) ? gameId : 0;
        }
    }
}
