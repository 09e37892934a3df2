/*
 * Configures the social module and ties its event streams to game services. Initialize must run
 * first: it installs the translation source and builds the module configuration. It then turns
 * item requests, ranking score and user ranking on or off by feature flags, calls Init, and binds
 * the popup container, toasts, dock focus and stream subscriptions. All subscriptions go into one
 * static Disposer shared across instances, which Shutdown disposes after disconnecting the module.
 */
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.Dock.Presentation;
using Garvotor.Fenix.PlayerSettings.Core.Actions;
using Garvotor.Fenix.Social.Core.Actions;
using Garvotor.Fenix.Social.Infrastructure;
using Garvotor.Fenix.Social.UnityDelivery;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.I18n;
using Garvotor.Presentation.Views.Toasts;
using Garvotor.Utilities.Rx;
using SocialModule.Core.Domain.Events;
using SocialModule.Presentation;
using SocialModule.Presentation.Popups;
using UniRx;
using UnityEngine;
using Store = ItemRequests;
using Log = Garvotor.Utils.Log;

namespace Garvotor.Fenix.Social.Core {
  public class SocialModuleStarter {
    /// <summary>
    /// Static, so the static Shutdown can dispose it. It collects the starter's stream
    /// subscriptions and each contribution claim's disposable.
    /// </summary>
    private static readonly Disposer Disposable = Disposer.Create();

    private readonly InternetChecker internetChecker;

    private readonly PlayerDetails playerDetails;

    private readonly FeatureChecker featureChecker;

    private readonly SocialModulePopupContainer socialModulePopupContainer;

    private readonly DockWidgetPresenter dockPresenter;

    private readonly TrackSocialModuleEvent trackSocialModuleEvent;

    private readonly ClaimItemRequestContribution claimItemRequestContribution;

    private readonly ItemRequestStarter itemRequestStarter;

    private readonly RetrieveAccountSettings retrieveAccountSettings;

    private SocialModule.Presentation.SocialModule instance;
    
    public SocialModuleStarter() {}
    public SocialModuleStarter(InternetChecker internetChecker, PlayerDetails playerDetails, FeatureChecker featureChecker,
      SocialModulePopupContainer socialModulePopupContainer, DockWidgetPresenter dockPresenter,
      TrackSocialModuleEvent trackSocialModuleEvent, ClaimItemRequestContribution claimItemRequestContribution,
      ItemRequestStarter itemRequestStarter) {
      this.internetChecker = internetChecker;
      this.playerDetails = playerDetails;
      this.featureChecker = featureChecker;
      this.socialModulePopupContainer = socialModulePopupContainer;
      this.dockPresenter = dockPresenter;
      this.trackSocialModuleEvent = trackSocialModuleEvent;
      this.claimItemRequestContribution = claimItemRequestContribution;
      this.itemRequestStarter = itemRequestStarter;
    }

    /// <summary>
    /// Build the gameobject with the current user data
    /// You can use the SocialModule.Presentation.SocialModule static
    /// class after this method.
    /// </summary>
    public void Initialize() {
      // Points the I18N texts at the game translator before the module is configured.
      I18N.Init(new FenixI18NTexts());
      
      // Each builder call yields the module, so the chain's result is the configured instance. The
      // app code and endpoints switch between dev and production values through
      // SocialModuleConfiguration.
      instance = SocialModule.Presentation.SocialModule
        .WithAppCode(SocialModuleConfiguration.AppCode)
        .InternetNotifier(new FenixInternetNotifier(internetChecker))
        .ChatEndpoint(SocialModuleConfiguration.ChatEndpointCode)
        .ClanEndpoint(SocialModuleConfiguration.TeamsEndpointCode)
        .LogState(Log.State.Debug)
        .ChatBottomOffset(50.0f);

      if(featureChecker.IsItemRequestEnabled()){
        // Item requests are attached only behind this flag; the same flag later gates the
        // contribution claim subscription.
        instance.ItemRequest(itemRequestStarter.Initialize());
      }

      if(!featureChecker.IsTeamUserLevelEnabled()){
        // The ranking score is hidden whenever team user levels are off.
        instance = instance.HideRankingScore();
      }

      if (featureChecker.IsRankingEnabled()) {
        // When ranking is enabled, a user ranking module is attached and avatars in the ranking
        // are hidden.
        var userRankingModule = new UsersRanking.UserRankingModule();
        instance.UserRanking(userRankingModule);
        instance.HideRankingAvatar();
      }

      // Init runs after all options are set; the popup container and stream bindings below come
      // after it.
      instance.Init();

      SocialModule.Presentation.SocialModule.SetPopupContainer(socialModulePopupContainer.GetPopupContainer());
      ToastProvider.GetInstance().Toast.SetParent(socialModulePopupContainer.GetPopupContainer());
      // The popup container follows the dock: it is shown when the dock presents and hidden when
      // the dock hides.
      dockPresenter.OnPresent += socialModulePopupContainer.SetOnFocusIn;
      dockPresenter.OnHide += socialModulePopupContainer.SetOnFocusOut;
      Disposable.Add(ObserveAnalytics(trackSocialModuleEvent));
      Disposable.Add(ObservePlayerHasTeam(playerDetails));
      Disposable.Add(ObserveConversationsUnreadBadge(dockPresenter));
      if (featureChecker.IsItemRequestEnabled()) {
        Disposable.Add(ObserveItemRequestContributions(claimItemRequestContribution));
      }
    }

    /// <summary>
    /// A null location is ignored. A non-null location before Initialize throws, because instance
    /// is still null.
    /// </summary>
    public virtual void SetUserLocation(string location){
      if(location != null){
        instance.UserLocation(location);
      }
    }

    public static void Shutdown() {
      // Disconnects the module first, then disposes every subscription and claim collected in the
      // shared Disposer.
      SocialModule.Presentation.SocialModule.Disconnect();
      Disposable.Dispose();
    }

    private static System.IDisposable ObserveAnalytics(TrackSocialModuleEvent trackSocialModuleEvent) {
      // Analytics events are moved to the main thread before they are tracked.
      return SocialModule.Presentation.SocialModule.ObserveAnalyticsEvents()
        .ObserveOnMainThread()
        .Subscribe(trackSocialModuleEvent.Execute);
    }

    private static System.IDisposable ObservePlayerHasTeam(PlayerDetails playerDetails) {
      return SocialModule.Presentation.SocialModule.ObserveUserHasClanUpdates().Subscribe(playerDetails.SetHasTeam);
    }

    private static System.IDisposable ObserveConversationsUnreadBadge(DockWidgetPresenter dockPresenter) {
      // These closure variables hold the latest count from each stream. Any update from either
      // stream sets the dock badge to their sum; for example, 3 unread chats and 2 unread requests
      // show 5. A stream that has not emitted yet counts as 0.
      int chatBadge = 0;
      int itemRequestBadge = 0;
      return SocialModule.Presentation.SocialModule.ObserveUnreadConversationsCount()
        .Do(chatsUnreads => chatBadge = chatsUnreads)
        .Merge(SocialModule.Presentation.SocialModule.ObserveUnreadItemRequestCount().Do(itemRequestCount => itemRequestBadge = itemRequestCount))
        .ObserveOnMainThread()
        .Subscribe(unreads => {
          // The merged value is ignored; the badge always uses the sum of both stored counts.
          dockPresenter.UpdateTeamsBadge(chatBadge + itemRequestBadge);
        });
    }

    private static System.IDisposable ObserveItemRequestContributions(ClaimItemRequestContribution claimItemRequestContribution) {
      // Each contribution the player can claim as requester is claimed on the main thread. The
      // claim's disposable joins the shared Disposer, so Shutdown disposes it too.
      return SocialModule.Presentation.SocialModule.ObserveContributionsToClaimAsRequester()
        .ObserveOnMainThread()
        .Select(e => e.GetContribution()).Subscribe(contribution => {
          Disposable.Add(claimItemRequestContribution.Execute(contribution));
        });
    }
  }
}
