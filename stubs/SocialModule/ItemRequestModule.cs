// Stand-in for the social module library (teams, chat, ranking, item requests): only the members this game calls.
using System;
using ItemRequests.Core.Domain;
using ItemRequests.Presentation.Services;
using Rx = System.Reactive.Linq.Observable;

namespace ItemRequests
{
    /// <summary>Item request settings; no backend here, so no notification is ever due.</summary>
    public class ItemRequestModule
    {
        public long ReminderDelayInMillis { get; private set; }

        public void SetItemRequestCreationAvailableReminderDelayInMillis(long delay)
        {
            ReminderDelayInMillis = delay;
        }

        public void ItemResources(ItemRequestSpriteService spriteService, ItemResources resources)
        {
        }

        public IObservable<ItemRequestNotification> ObserveSchedulableNotifications()
        {
            return Rx.Never<ItemRequestNotification>();
        }
    }
}
