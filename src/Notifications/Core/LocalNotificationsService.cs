/*
 * Turns a delay in seconds into a Date and hands it to the notificator under the given id. The
 * seconds overload forwards to the Date overload, so both paths end in the same notificator call.
 */
using System;
using Garvotor.Notifications.Domain;
using Garvotor.Translation;

namespace Garvotor.Fenix.Notifications.Core
{
    /// <summary>
    /// Schedules device notifications; callers pass the message already translated.
    /// </summary>
    public class LocalNotificationsService
    {
        private readonly Notificator notificator;

        protected LocalNotificationsService()
        {
        }

        public LocalNotificationsService(Notificator notificator, Translator translator)
        {
            this.notificator = notificator;
        }

        public virtual void Schedule(int secondsFromNow, string id, string message)
        {
            // The seconds become a TimeSpan first; e.g. 3600 gives one hour.
            Schedule(Date.FromCustom(TimeSpan.FromSeconds(secondsFromNow)), id, message);
        }

        public virtual void Schedule(Date when, string id, string message)
        {
            notificator.Schedule(when, id, message);
        }
    }
}
