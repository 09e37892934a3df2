using System;
using Garvotor.Fenix.Notifications.Core;
using Functional.Maybe;
using System.Reactive.Linq;

namespace Garvotor.Fenix.Notifications.Infrastructure
{
    /// <summary>
    /// No push service is reached from here: registration gives no token and no notification ever
    /// arrives.
    /// </summary>
    public class AndroidPushNotifications : PushNotifications
    {
        public IObservable<string> Register()
        {
            return Observable.Never<string>();
        }

        public Maybe<string> GetRegistrationData()
        {
            return Maybe<string>.Nothing;
        }

        public IObservable<Notification> TappedNotifications()
        {
            return Observable.Never<Notification>();
        }

        public IObservable<Notification> ForegroundNotifications()
        {
            return Observable.Never<Notification>();
        }
    }
}
