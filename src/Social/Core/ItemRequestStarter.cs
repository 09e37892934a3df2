/*
 * Builds and configures the item request module and turns its schedulable notifications into local
 * device notifications. Initialize wires the reward presenter to the translator and registers
 * RequestItem as the source of requested item ids. It then sets the reminder delay by environment
 * and registers the item's sprite service and text keys. RequestItem calls OnItemRequest, so that
 * delegate must be assigned before any request is made; TeamsPresenter's constructor assigns it.
 */
using System;
using Garvotor.Fenix.Notifications.Core;
using Garvotor.Fenix.Social.Core;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Notifications.Domain;
using Garvotor.Translation;
using UniRx;
using Store = ItemRequests;

namespace Garvotor.Fenix.Social.Core {
  public class ItemRequestStarter {
    /// <summary>
    /// 30000 ms is 30 seconds, used in dev builds.
    /// </summary>
    private const long ItemRequestCreationAvailableReminderDelayInMillisForDev = 30000L;

    /// <summary>
    /// 604800000 ms is 7 days (7 × 24 × 3600 × 1000).
    /// </summary>
    private const long ItemRequestCreationAvailableReminderDelayInMillisForProd = 604800000L;

    private const string LifeItemId = "live";

    private readonly Translator translator;
    private readonly LocalNotificationsService localNotificationsService;

    /// <summary>
    /// Invoked once for each request through RequestItem; calling RequestItem while this is null
    /// throws a NullReferenceException.
    /// </summary>
    public Func<IObservable<bool>> OnItemRequest;

    public ItemRequestStarter() {}
    public ItemRequestStarter(Translator translator, 
      LocalNotificationsService localNotificationsService) {
      this.translator = translator;
      this.localNotificationsService = localNotificationsService;
    }

    public ItemRequests.ItemRequestModule Initialize() {
      var itemRequestModule = new ItemRequests.ItemRequestModule();
      SocialModule.Presentation.Popups.ItemRequestRewardPresenterFactory.Configure(translator);

      SocialModule.Presentation.SocialModule.ItemToRequestIdProvider(RequestItem);

      itemRequestModule.SetItemRequestCreationAvailableReminderDelayInMillis(GetReminderDelay());

      itemRequestModule.ItemResources(
        new SocialModule.Presentation.ItemToRequestSpriteService(),
        GetItemResources());

      itemRequestModule.ObserveSchedulableNotifications().Subscribe(ScheduleLocalNotification);

      return itemRequestModule;
    }
    private void ScheduleLocalNotification(ItemRequests.Core.Domain.ItemRequestNotification notification) {
      // The delay is the gap between now and the notification time; for example, a time two hours
      // ahead gives a two-hour TimeSpan.
      Date when = Date.FromCustom(notification.when - DateTime.Now);
      // The notification type is mapped to a text key and translated. The type's name also serves
      // as the identifier passed to Schedule.
      string message = translator.Translate(SocialModule.Presentation.ItemRequestNotificationsMapper.Get(notification.notificationType));
      localNotificationsService.Schedule(when, notification.notificationType.ToString(), message);
    }

    private static long GetReminderDelay() {
      if (ClientEnviroment.IsDev()) {
        return ItemRequestCreationAvailableReminderDelayInMillisForDev;
      }
      else {
        return ItemRequestCreationAvailableReminderDelayInMillisForProd;
      }
    }

    private static Store.Core.Domain.ItemResources GetItemResources() {
      return new ItemRequests.Core.Domain.ItemResources(
        LifeItemId, 
        "Item06", 
        "TID_clan_life", 
        "TID_clan_life_request", 
        "TID_clan_life_requesting", 
        "TID_clan_life_received_plural", 
        "TID_clan_request_wait_lives");
    }

    private IObservable<string> RequestItem() {
      // Emits LifeItemId once for each true value from OnItemRequest. A false result, which
      // TeamsPresenter pairs with a full-lives toast, emits no id.
      return OnItemRequest().Where(value => value).SelectMany(Observable.Return(LifeItemId));
    }
  }
} 
