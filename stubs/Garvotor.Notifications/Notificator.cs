// Stand-in for Garvotor.Notifications.Domain (local notifications): only the members this game calls.
using System;

namespace Garvotor.Notifications.Domain
{
    /// <summary>When a notification fires, as a delay from the moment it is scheduled.</summary>
    public class Date
    {
        private Date(TimeSpan fromNow)
        {
            FromNow = fromNow;
        }

        public TimeSpan FromNow { get; }

        public static Date FromCustom(TimeSpan fromNow) => new Date(fromNow);

        public override string ToString() => "in " + FromNow;
    }

    /// <summary>There is no device to notify: scheduling is logged.</summary>
    public class Notificator
    {
        public static Notificator New() => new Notificator();

        public void Schedule(Date when, string id, string text)
        {
            UnityEngine.Debug.Log("[Notifications] schedule '" + id + "' " + when + ": " + text);
        }
    }
}
