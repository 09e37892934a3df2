/*
 * Drives the home screen. Present shows the dock, battle button, view, banner space and header,
 * and starts a pending-game check. It then syncs the inventory behind a spinner before showing
 * level-dependent widgets and the progress widget, publishing the tutorial ShowHomeEvent and
 * finally showing the banner. The constructor captures most collaborators as delegates, wrapping
 * the fetching ones in the spinner loader. Every Rx subscription goes into one Disposer, which is
 * cleared on Hide and before navigating to a game. The banner is hidden whenever a popup or
 * navigation covers the screen.
 */
using System;
using System.Collections.Generic;
using Garvotor.Fenix.BattleMode.Presentation.Widget;
using Garvotor.Fenix.ClassicMode.Core.Actions;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.ClassicMode.Presentation;
using Garvotor.Fenix.Dock.Presentation;
using Garvotor.Fenix.Home.Presentation.Navigation;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Inventory.Presentation;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Missions.Presentation.Widget;
using Garvotor.Fenix.Missions.UnityDelivery.Modals;
using Garvotor.Fenix.Progress.Presentation;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Presentation;
using Garvotor.Fenix.Shared.UnityDelivery.Ads;
using Garvotor.Fenix.Shop.Infrastructure;
using Garvotor.Fenix.StreaksMode.Presentation;
using Garvotor.Fenix.Tutorial.Presentation.Events;
using Garvotor.Fenix.UserHeader.Presentation;
using Garvotor.Translation;
using Garvotor.Utilities.Rx;
using UniRx;

namespace Garvotor.Fenix.Home.Presentation 
{
    public class HomePresenter : Hideable
    {
        /// <summary>
        /// Lives one classic game costs, checked against the Lives currency.
        /// </summary>
        private const int VALUE_TO_PLAY = 1;

        private readonly Func<bool> hasEnoughLivesToPlay;
        private readonly FeatureChecker featureChecker;
        private readonly BannerService bannerService;
        private readonly HomeView view;
        private readonly GameCreationWidgetPresenter gameCreationWidgetPresenter;
        private readonly DockWidgetPresenter dockWidgetPresenter;
        private readonly UserHeaderPresenter userHeaderPresenter;
        private readonly MissionWidgetPresenter missionWidgetPresenter;
        private readonly OutOfLivesPresenter outOfLivesPresenter;
        private readonly HomeNavigator navigator;
        private readonly LoaderView willyLoader;
        private readonly MissionTimedUpPopup missionTimedUpPopup;
        private readonly Func<IObservable<List<GameSummary>>> retrieveGames;
        private readonly Func<ICollection<GameSummary>, IObservable<PendingGameResumed>> getGamePendingToResume;
        private readonly BattleButtonWidgetPresenter battleButtonWidgetPresenter;
        private readonly TutorialEventPublisher tutorialEventPublisher;
        private readonly Func<IObservable<Unit>> synchronizeInventory;
        private readonly Func<MainFeature> streaksModeFeature;
        private readonly Func<bool> isMainFeaturesLockedByUserLevel;
        private readonly Func<bool> hasVipPass;
        /// <summary>
        /// Shared by the widget presenters and this class. Hide and ShowWillyLoader dispose it, and
        /// Present fills it again.
        /// </summary>
        private readonly Disposer subscriptions = Disposer.Create();
        private readonly Translator translator;
        /// <summary>
        /// Built in the constructor and passed to the header before any Present.
        /// </summary>
        public ProgressWidgetPresenter progressWidgetPresenter { get; private set; }

        protected HomePresenter() { }
        
        public HomePresenter(
            RetrieveGames retrieveGamesAction,
            ResumeGameIfPending resumeGameIfPending,
            HasEnoughCurrency hasEnoughCurrencyAction,
            FeatureChecker featureChecker,
            BannerService bannerService,
            HomeView view,
            DockWidgetPresenter dockWidgetPresenter,
            UserHeaderPresenter userHeaderPresenter,
            MissionWidgetPresenterFactory missionWidgetPresenterFactory,
            ProgressWidgetPresenterFactory progressWidgetPresenterFactory,
            OutOfLivesPresenter outOfLivesPresenter,
            HomeNavigator navigator,
            SynchronizeInventory synchronizeInventory,
            VipPassSubscriptionChecker vipPassSubscriptionChecker,
            FeaturesService featuresService,
            LoaderView spinnerLoader,
            LoaderView willyLoader,
            TutorialEventPublisher tutorialEventPublisher,
            Translator translator,
            BattleButtonWidgetPresenterFactory battleButtonWidgetPresenterFactory
        ) {
            this.featureChecker = featureChecker;
            
            retrieveGames = retrieveGamesAction.Execute;
            // The spinner loader covers the resume query while it runs.
            getGamePendingToResume = (gameSummaries) => Loader.Presentation.Loader.ShowLoading(resumeGameIfPending.Execute(gameSummaries), spinnerLoader);
            // Short-circuits: with lives disabled it is always true and never asks for currency.
            // With lives enabled and 0 lives, Execute(Lives, 1) is false, which leads to the
            // out-of-lives popup.
            hasEnoughLivesToPlay = () => !featureChecker.IsLivesEnabled() || hasEnoughCurrencyAction.Execute(Currency.Lives, VALUE_TO_PLAY);
            this.synchronizeInventory = () => Loader.Presentation.Loader.ShowLoading(synchronizeInventory.Execute(), spinnerLoader);
            // Method groups, so feature state is read again at each use rather than once here.
            this.streaksModeFeature = featuresService.StreakModeFeature;
            this.isMainFeaturesLockedByUserLevel = featureChecker.IsMainFeaturesLockedByUserLevel;
            this.hasVipPass = vipPassSubscriptionChecker.Check;
            
            this.bannerService = bannerService;
            this.view = view;
            this.willyLoader = willyLoader;
            this.tutorialEventPublisher = tutorialEventPublisher;
            this.translator = translator;
            this.outOfLivesPresenter = outOfLivesPresenter;
            this.dockWidgetPresenter = dockWidgetPresenter;
            this.userHeaderPresenter = userHeaderPresenter;
            this.navigator = navigator;
            
            missionWidgetPresenter = missionWidgetPresenterFactory.Create(view.GetMissionWidgetView(), subscriptions);
            battleButtonWidgetPresenter = battleButtonWidgetPresenterFactory.Create(view.GetBattleButtonWidgetView(), subscriptions);
            
            // Picks the new or old progress widget view once, at construction, from
            // IsProgressScreenEnabled.
            var progressWidget = featureChecker.IsProgressScreenEnabled() ? view.GetProgressWidgetViewNew() : view.GetProgressWidgetView();
            
          
            progressWidgetPresenter = progressWidgetPresenterFactory.Create(progressWidget, subscriptions, spinnerLoader);
            
            userHeaderPresenter.Setup(progressWidgetPresenter);

            view.OnCreateGame += OnCreateGameRequested;
            view.OnStartStreaksModeGame += BeginStreaksModeLoad;
            view.OnRankingRequested += OnRankingRequested;
        }

        public virtual void Present()
        {
            dockWidgetPresenter.Present(DockLocation.Home);
            
            // Starts the pending-game check before the rest. It subscribes separately from the
            // inventory chain, so the two run side by side.
            ResumePendingGameIfRequired();
            
            battleButtonWidgetPresenter.Present();
            
            view.Show();
            view.SetupButtonsLayout(featureChecker.IsBattleModeEnabled());
            // Banner space is kept only for users without a VIP pass.
            bool showBanner = !hasVipPass();
            view.ToggleBannerSpace(showBanner);
           
            userHeaderPresenter.Present(false);
            
            SynchronizeInventoryAndThenPresent();
        }

        private void SynchronizeInventoryAndThenPresent()
        {
            // Chain: sync, then level-dependent UI, then the progress widget, then publish
            // ShowHomeEvent, which yields whether the tutorial handled it. ShowBanner is tied to
            // completion, not to values that pass the Where filter, and it does not run if the
            // chain errors.
            var subscription = 
                synchronizeInventory()
                    .Do(_ =>
                    {
                        PresentLevelDependantUIElements();
                    }).Do((_) => {
                        progressWidgetPresenter.Present();
                    }).SelectMany(_ => DoPublish(new ShowHomeEvent()))
                    .Where(tutorialHandled => !tutorialHandled)
                    .DoOnCompleted(ShowBanner)
                    .Subscribe();
            subscriptions.Add(subscription);
        }

        private void PresentLevelDependantUIElements()
        {
            ShowStreakModeButtonIfAppropriate();
            missionWidgetPresenter.Present();
            view.ToggleRankingButton(featureChecker.IsRankingEnabled());
        }

        private void ShowStreakModeButtonIfAppropriate()
        {
            // Streak availability is set only while main features are locked by level; otherwise
            // the view keeps its state.
            if (isMainFeaturesLockedByUserLevel())
            {
                MainFeature streakModeFeature = streaksModeFeature();
                // Both texts get the feature's EnabledAtLevel as their positional argument.
                view.SetStreaksAvailability(streakModeFeature.Enabled, translator.TranslateByPosition("TID_reach_level", streakModeFeature.EnabledAtLevel), translator.TranslateByPosition("TID_daily_challenges_locked", streakModeFeature.EnabledAtLevel));    
            }
        }  

        private IObservable<bool> DoPublish(TutorialEvent @event)
        {
            return tutorialEventPublisher.DoPublish(@event);
        }    

        private void ResumePendingGameIfRequired()
        {
            // Fetches game summaries and then the pending-resume result behind the spinner.
            // IfPendingRate and IfPendingSpin route that result to the question screen or the
            // board.
            var subscription = retrieveGames()
                .SelectMany((summaries) => getGamePendingToResume(summaries))
                .Subscribe((gameResumed) => 
                {
                    gameResumed
                        .IfPendingRate(navigator.OnResumePendingGameFromQuestion)
                        .IfPendingSpin(navigator.OnResumePendingGameFromBoard);
                });
            subscriptions.Add(subscription);
        }

        public void OnCreateGameRequested()
        {
            if (hasEnoughLivesToPlay())
            {
                BeginGameCreationScreenLoad();
            }    
            else
            {
                ShowOutOfLivesPopup(OutOfLivesReferral.ClassicMode); 
            }     
        }

        protected virtual void ShowOutOfLivesPopup(OutOfLivesReferral referral)
        {
            // The banner stays hidden while the popup is up. The handler is added before Present,
            // so the banner comes back whenever the popup hides.
            HideBanner();
            outOfLivesPresenter.WhenHidden += WhenOutOfLivesHidden;
            outOfLivesPresenter.Present(referral);
        }

        private void WhenOutOfLivesHidden()
        {
            ShowBanner();
            // The handler removes itself, so each popup restores the banner once and handlers
            // don't build up across calls.
            outOfLivesPresenter.WhenHidden -= WhenOutOfLivesHidden;
        }

        private void BeginGameCreationScreenLoad()
        {
            ShowWillyLoader(navigator.OnClassicGameStart());
        }

        public virtual void BeginStreaksModeLoad()
        {
            ShowWillyLoader(navigator.OnStreaksModeStart());
        }

        private void ShowWillyLoader(IObservable<Unit> observable)
        {
            HideBanner();
            // Drops the home subscriptions (inventory chain, resume check) before leaving. This
            // keeps their callbacks from acting on the home screen during navigation. The
            // navigation subscription is then added to the same Disposer.
            subscriptions.Dispose();
            // ReturnUnit gives an immediate source, and the navigation runs as the continuation,
            // so the willy loader covers the whole navigation.
            var subs = Loader.Presentation.Loader.ShowLoading(
                Observable.ReturnUnit(),
                willyLoader,
                _ => observable
                ).Subscribe();
            subscriptions.Add(subs);
        }
        
        public virtual void Hide()
        {
            HideBanner();
            view.Hide();
            dockWidgetPresenter.Hide();
            userHeaderPresenter.Hide();
            // Disposes everything Present subscribed; a later Present subscribes again.
            subscriptions.Dispose();
        }
        
        public Type GetViewType()
        {
            return typeof(HomeView);
        }

        private void OnRankingRequested()
        {
            // Hides the home screen itself here, because ranking navigation does not pass through
            // ShowWillyLoader.
            Hide();
            navigator.OnRankingRequested();
        }
        
        private void HideBanner()
        {
            bannerService.Hide();
        }
        
        private void ShowBanner()
        {
            bannerService.Show();
        }
    }
}
