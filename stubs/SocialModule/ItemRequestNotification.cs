// Stand-in for the social module library (teams, chat, ranking, item requests): only the members this game calls.
using System;

namespace ItemRequests.Core.Domain
{
    public class ItemRequestNotification
    {
        public enum NotificationType
        {
            RequestFulfilled,
            RequestPartlyFulfilled
        }

        public DateTime when;
        public NotificationType notificationType;
    }
}
