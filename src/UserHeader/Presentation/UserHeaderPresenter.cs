/*
 * Drives the user header: the profile and level widget, the lives counter, the gold amount and the
 * banner space. The constructor wraps its dependencies into delegates and gets the widgets from
 * the view. Present fills the profile, subscribes to inventory changes and either synchronises the
 * inventory first or shows currencies at once. Every later inventory change refreshes lives and
 * gold. Hide hides the view and disposes all subscriptions, including those handed to the lives
 * counter presenter.
 */
using System;
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.Authentication.Core.Errors;
using Garvotor.Fenix.Home.UnityDelivery.Widgets;
using Garvotor.Fenix.Inventory.Core;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Inventory.Core.Presentation;
using Garvotor.Fenix.Loader.Presentation;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Progress.Presentation;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Presentation;
using Garvotor.Fenix.Shop.Infrastructure;
using Garvotor.Utilities.Rx;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.UserHeader.Presentation
{
     public class UserHeaderPresenter : Hideable
     {
          private readonly UserProfileWidget userProfileWidget;

          private readonly LivesCounterWidgetPresenter livesCounterWidgetPresenter;
          
          private readonly UserHeaderView view;
          
          private readonly Disposer subscriptions = Disposer.Create();

          private readonly InventoryService inventoryService;
          private readonly Func<IObservable<Unit>> synchronizeInventory;
          private readonly Func<bool> shouldShowLives;
          private readonly Func<bool> hasVipPass;
          private readonly Func<int> getGold;
          private readonly Func<UserProfile> userProfile;

          /// <summary>
          /// Leaves every field null. Members that are not overridden use fields that only the
          /// other constructor sets.
          /// </summary>
          protected UserHeaderPresenter()
          {
          }

          public UserHeaderPresenter(SynchronizeInventory synchronizeInventoryAction,
               GetCurrency getCurrencyAction,
               PlayerDetails playerDetails,
               UserHeaderView view,
               LivesCounterWidgetFactory livesCounterWidgetPresenterFactory,
               InventoryService inventoryService,
               VipPassSubscriptionChecker vipPassSubscriptionChecker,
               FeatureChecker featureChecker,
               LoaderView spinnerLoader)
          {
               this.view = view;
               this.inventoryService = inventoryService;

               shouldShowLives = featureChecker.IsLivesEnabled;
               getGold = () => getCurrencyAction.Execute(Currency.Gold);
               // Synchronisation shows the spinner loader while it runs.
               synchronizeInventory = () => synchronizeInventoryAction.Execute().ShowLoading(spinnerLoader);
               // Throws InvalidSession when the player details hold no profile, so Present fails
               // without a session.
               userProfile = () => playerDetails.GetProfile().OrElse(() => new InvalidSession());
               hasVipPass = vipPassSubscriptionChecker.Check;
               
               userProfileWidget = view.GetUserLevelWidget();
               
               // The lives counter presenter receives the same disposer, so its subscriptions end
               // when Hide disposes it.
               livesCounterWidgetPresenter = livesCounterWidgetPresenterFactory
                    .Create(view.GetLivesCounterWidget(), subscriptions);
          }

          public virtual void Setup(ProgressWidgetPresenter progressWidgetPresenter)
          {
               // Each call adds another handler, so calling Setup twice sets the level twice per
               // update.
               progressWidgetPresenter.OnLevelUpdate += userProfileWidget.SetLevel;
          }

          /// <summary>
          /// The profile is set first, and the inventory subscription is made before
          /// synchronisation starts. A change raised during synchronisation therefore already
          /// refreshes the currencies.
          /// </summary>
          public virtual void Present(bool synchronizeInventory = true)
          {
               UpdateUserProfile();
               
               var inventorySubscription = inventoryService
                    .InventoryHasChanged
                    .Subscribe(_ => ShowCurrencies());

               SynchronizeInventory(synchronizeInventory);
               
               subscriptions.Add(inventorySubscription);

               view.Show();
               // The banner space is shown only to players without a VIP pass.
               var isNonSubscribed = !hasVipPass();
               view.ToggleBannerSpace(isNonSubscribed);
          }

          private void SynchronizeInventory(bool synchronizeInventory)
          {
               // When synchronising, currencies appear only after the sync observable emits.
               // Otherwise the values currently held are shown straight away.
               if (synchronizeInventory)
               {
                    var subscription = SynchronizeInventoryOnLoad();
                    subscriptions.Add(subscription);
               }
               else
               {
                    ShowCurrencies();
               }
          }

          private void ShowCurrencies()
          {
               ShowLives();
               ShowGoldsOrCoins();
          }

          /// <summary>
          /// Both the inventory and the sync subscriptions are disposed here. A sync still in
          /// progress therefore no longer updates the view.
          /// </summary>
          public virtual void Hide()
          {
               view.Hide();
               subscriptions.Dispose();
          }

          public Type GetViewType()
          {
               return typeof(UserHeaderView);
          }

          private IDisposable SynchronizeInventoryOnLoad()
          {
               // Each value emitted by the sync refreshes lives and gold.
               return synchronizeInventory().Subscribe(_ => ShowCurrencies());
          }
          
          private void ShowGoldsOrCoins()
          {
               view.SetGold(getGold());
          }

          private void ShowLives()
          {
               // With the lives feature off, the lives counter is never presented.
               if (!shouldShowLives())
               {
                    return;
               }

               var hasInfiniteLives = inventoryService.HasInfiniteLives();
               livesCounterWidgetPresenter.Present(hasInfiniteLives);
          }

          private void UpdateUserProfile()
          {
               userProfileWidget.SetProfile(userProfile());
          }
     }
}
