/*
 * Maps an item-request notification type to the translation key shown for it. Only the fully
 * fulfilled and partly fulfilled types are mapped.
 */
using System.Collections.Generic;
using ItemRequests.Core.Domain;

namespace SocialModule.Presentation
{
    public static class ItemRequestNotificationsMapper
    {
        private static readonly Dictionary<ItemRequestNotification.NotificationType, string> Dictionary =
            new Dictionary<ItemRequestNotification.NotificationType, string>
            {
                {ItemRequestNotification.NotificationType.RequestFulfilled, "TID_clan_request_new_lives"},
                {ItemRequestNotification.NotificationType.RequestPartlyFulfilled, "TID_clan_push_request_lives"}
            };

        public static string Get(ItemRequestNotification.NotificationType key)
        {
            // The dictionary indexer throws KeyNotFoundException for any notification type without
            // an entry.
            return Dictionary[key];
        }
    }
}
