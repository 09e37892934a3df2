/*
 * Builds the app's whole object graph when the scene starts, using this Unity component as the
 * composition root. Start creates infrastructure services first. It then loads and instantiates
 * the eager view prefabs under the canvas and registers lazily built views with a ModuleLoader
 * under the game modes that use them. Next it wires presenters, recording most of them in one
 * shared list so HideAllPresenters can hide them together. Objects go in through constructors, so
 * each is built after everything it takes; a few mutual links are closed afterwards by assigning
 * fields. API errors flow through one Subject to a single handler, and one frame after Start the
 * game either reloads a valid session and goes home or shows the landing screen, then raises
 * OnLoadFinish.
 */
using System;
using Commons.Extensions;
using Garvotor.Fenix.DevelopmentTools.DebugMenu;
using Garvotor.Fenix.DevelopmentTools.DebugMenu.Presentation;
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.Authentication.Core.Domain;
using Garvotor.Fenix.Authentication.Core.Errors;
using Garvotor.Fenix.Authentication.Core.Service;
using Garvotor.Fenix.Authentication.Presentation;
using Garvotor.Fenix.Authentication.UnityDelivery.Modals;
using Garvotor.Fenix.Authentication.UnityDelivery.Views;
using Garvotor.Fenix.AnotherChance.Presentation;
using Garvotor.Fenix.AnotherChance.UnityDelivery;
using Garvotor.Fenix.AppRater;
using Garvotor.Fenix.AppSettings.Core.Domain.Services;
using Garvotor.Fenix.ABTesting.Core.Domain;
using Garvotor.Fenix.BattleMode.Core;
using Garvotor.Fenix.BattleMode.Core.Actions.AntiCheat;
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.BattleMode.Core.Domain.Services;
using Garvotor.Fenix.BattleMode.Presentation;
using Garvotor.Fenix.BattleMode.Presentation.BattleContent;
using Garvotor.Fenix.BattleMode.Presentation.Widget;
using Garvotor.Fenix.BattleMode.UnityDelivery;
using Garvotor.Fenix.BattleMode.UnityDelivery.BattleCategory;
using Garvotor.Fenix.BattleMode.UnityDelivery.EndOfBattle;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.ClassicMode.Presentation;
using Garvotor.Fenix.ClassicMode.Presentation.Modals;
using Garvotor.Fenix.ClassicMode.Presentation.Navigation;
using Garvotor.Fenix.ClassicMode.UnityDelivery.Modals;
using Garvotor.Fenix.ClassicMode.UnityDelivery.Views;
using Garvotor.Fenix.Dock.Presentation;
using Garvotor.Fenix.Dock.UnityDelivery;
using Garvotor.Fenix.DevelopmentTools;
using Garvotor.Fenix.Friends.Core.Domain;
using Garvotor.Fenix.Friends.Presentation;
using Garvotor.Fenix.Friends.UnityDelivery;
using Garvotor.Fenix.GamesScreen.Presentation;
using Garvotor.Fenix.GamesScreen.Presentation.Navigation;
using Garvotor.Fenix.GamesScreen.Presentation.Services;
using Garvotor.Fenix.GamesScreen.UnityDelivery;
using Garvotor.Fenix.Home.Presentation;
using Garvotor.Fenix.Home.Presentation.Navigation;
using Garvotor.Fenix.Home.UnityDelivery.Views;
using Garvotor.Fenix.Inventory.Core;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Inventory.Core.Infraestructure;
using Garvotor.Fenix.Inventory.Core.Presentation;
using Garvotor.Fenix.Inventory.Presentation;
using Garvotor.Fenix.Inventory.UnityDelivery.Modals;
using Garvotor.Fenix.Loader.Infraestructure;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Minishop.Core;
using Garvotor.Fenix.Minishop.Presentation;
using Garvotor.Fenix.Minishop.UnityDelivery;
using Garvotor.Fenix.Missions.Core;
using Garvotor.Fenix.Missions.Presentation;
using Garvotor.Fenix.Missions.Presentation.Navigation;
using Garvotor.Fenix.Missions.Presentation.Widget;
using Garvotor.Fenix.Missions.UnityDelivery.Modals;
using Garvotor.Fenix.Missions.UnityDelivery.Views;
using Garvotor.Fenix.Notifications.Core;
using Garvotor.Fenix.Notifications.Infrastructure;
using Garvotor.Fenix.Notifications.Presentation;
using Garvotor.Fenix.Progress.Core.Domain;
using Garvotor.Fenix.Progress.Infrastructure;
using Garvotor.Fenix.Progress.Infrastructure.Garvotor.Fenix.Progress.UnityDelivery;
using Garvotor.Fenix.Progress.Presentation;
using Garvotor.Fenix.Progress.UnityDelivery.Modals;
using Garvotor.Fenix.Progress.UnityDelivery.Widgets;
using Garvotor.Fenix.PlayerSettings.Core;
using Garvotor.Fenix.PlayerSettings.Core.Actions;
using Garvotor.Fenix.PlayerSettings.Core.Domain.Services;
using Garvotor.Fenix.PlayerSettings.Presentation;
using Garvotor.Fenix.PlayerSettings.UnityDelivery;
using Garvotor.Fenix.PlayerSettings.UnityDelivery.Views;
using Garvotor.Fenix.PlayerSettings.UnityDelivery.Widgets;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Factories;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Fenix.Shared.Presentation;
using Garvotor.Fenix.Shared.Presentation.CollapsableLayout;
using Garvotor.Fenix.Shared.Presentation.Navigation;
using Garvotor.Fenix.Shared.Presentation.Widgets;
using Garvotor.Fenix.Shared.UnityDelivery.Widgets.Scroll;
using Garvotor.Fenix.Shared.UnityDelivery;
using Garvotor.Fenix.Shared.UnityDelivery.Ads;
using Garvotor.Fenix.Shared.UnityDelivery.Modals;
using Garvotor.Fenix.Shared.UnityDelivery.View;
using Garvotor.Fenix.Shop.Presentation;
using Garvotor.Fenix.Shop.Presentation.Modal;
using Garvotor.Fenix.Shop.Services;
using Garvotor.Fenix.Shop.UnityDelivery;
using Garvotor.Fenix.Social.Core;
using Garvotor.Fenix.Social.Core.Actions;
using Garvotor.Fenix.Social.Core.Presentation.Navigation;
using Garvotor.Fenix.Social.Core.Domain;
using Garvotor.Fenix.Social.Core.Domain.Services;
using Garvotor.Fenix.Social.Infrastructure;
using Garvotor.Fenix.Social.Presentation;
using Garvotor.Fenix.Social.UnityDelivery;
using Garvotor.Fenix.Social.UnityDelivery.Views;
using Garvotor.Fenix.StreaksMode.Core;
using Garvotor.Fenix.StreaksMode.Infrastructure;
using Garvotor.Fenix.StreaksMode.Presentation;
using Garvotor.Fenix.StreaksMode.Presentation.Navigation;
using Garvotor.Fenix.StreaksMode.UnityDelivery;
using Garvotor.Fenix.TermsAndConditions;
using Garvotor.Fenix.TermsAndConditions.Presentation;
using Garvotor.Fenix.Test.Unit.BattleMode.Core.Actions.AntiCheat;
using Garvotor.Fenix.Tutorial.Presentation;
using Garvotor.Fenix.Tutorial.Presentation.Events;
using Garvotor.Fenix.Tutorial.UnityDelivery.Views;
using Garvotor.Fenix.UserHeader.Presentation;
using Garvotor.Fenix.UserHeader.UnityDelivery;
using Garvotor.HTTP;
using Garvotor.Notifications.Domain;
using Garvotor.Translation;
using Garvotor.UnityTranslationClient;
using SocialModule.Core.Actions;
using SocialModule.Core.Infrastructure;
using UnityEngine;
using UniRx;
using Unit = UniRx.Unit;
using Module = Garvotor.Fenix.Loader.Infraestructure.Module;

namespace Garvotor.Fenix.Shared.UnityDelivery
{
    /// <summary>
    /// Start reads an InternetChecker with GetComponent, so it expects that component on the same
    /// GameObject. It also parents views to canvas.transform, so canvas must be assigned in the
    /// scene before Start runs.
    /// </summary>
    public class Context : MonoBehaviour
    {
        /// <summary>
        /// Parent transform for every eager view created through Instantiate and for every lazy
        /// view created through the canvas overload of CreateLazyView.
        /// </summary>
        [CanBeNull]
        public Canvas canvas;

        /// <summary>
        /// CreatePresenter fills this list in construction order. HideAllPresenters walks it, and
        /// near the end of Start the same list instance is handed to ConstructionPresenterContext.
        /// Presenters built without CreatePresenter, such as the dock, user header, another-chance
        /// and character-selection presenters, never appear here.
        /// </summary>
        private readonly System.Collections.Generic.List<Hideable>
            hideablePresenters = new System.Collections.Generic.List<Hideable>();
            
        /// <summary>
        /// Assigned in Start right after the foreground spinner is instantiated. That is before the
        /// first CreateLazyView call, which adds each lazy view to this loader under every module
        /// it names.
        /// </summary>
        private ModuleLoader moduleLoader;

        /// <summary>
        /// The empty starting handler lets PresentGame invoke the event with no null check even
        /// when nobody has subscribed. Because the event is static, listeners need no reference to
        /// the Context instance.
        /// </summary>
        public static event Action OnLoadFinish = () => { };

        /// <summary>
        /// The order of construction below is load-bearing: each constructor receives objects
        /// created above it. The TimeLogger start/stop pairs only bracket phases for timing and add
        /// no behaviour.
        /// </summary>
        private void Start()
        {
            // Closes a timing watch that this class never starts, and opens the overall "Context"
            // watch and its "Infraestructure" sub-phases.
            Utils.TimeLogger.StopWatch("Main Scene", true);
            Utils.TimeLogger.StartWatch("Context");
            Utils.TimeLogger.StartWatch("Infraestructure");
            Utils.TimeLogger.StartWatch("Infraestructure 1");
            // Metrics are created first because the low-memory hook on the next line and many
            // later constructors take them.
            var metrics = InfrastructureFactory.Metrics();
            TrackLowMemoryEvents(metrics);
            // Called before the translator is read from TranslatorProvider below, and before any
            // view or presenter receives it.
            InfrastructureFactory.InitializeTranslator();

            var soundPlayer = UnityInfrastructureFactory.SoundPlayer();
            var playerDetails = InfrastructureFactory.PlayerDetails();
            var featureChecker = InfrastructureFactory.FeatureChecker();
            Utils.TimeLogger.StopWatch("Infraestructure 1");
            Utils.TimeLogger.StartWatch("Infraestructure 2");
            var translator = TranslatorProvider.GetTranslator();
            var inventoryGateway = InfrastructureFactory.InventoryGateway();
            var streakModeGateway = InfrastructureFactory.StreaksModeGateway();
            var battleGateway = InfrastructureFactory.BattleModeGateway();
            var battleRepository = InfrastructureFactory.BattleRepository();
            var rouletteGateway = InfrastructureFactory.RouletteGateway();
            var settingsGateway = InfrastructureFactory.SettingsGateway();
            var missionsGateway = InfrastructureFactory.MissionsGateway();
            var friendsGateway = InfrastructureFactory.FriendsGateway();
            var classicModeGateway = InfrastructureFactory.ClassicModeGateway();
            var authenticationGateway = InfrastructureFactory.AuthenticationGateway();
            var abTestingGateway = InfrastructureFactory.ABTestingGateway();
            var progressGateway = InfrastructureFactory.ProgressGateway();
            Utils.TimeLogger.StopWatch("Infraestructure 2");
            Utils.TimeLogger.StartWatch("Infraestructure 3");
            var shopGateway = InfrastructureFactory.ShopGateway();
            var minishopGateway = InfrastructureFactory.MinishopGateway();
            var appSettingsService = InfrastructureFactory.AppSettingsService();
            var anotherChanceUsesRepository = InfrastructureFactory.AnotherChanceUsesRepository();
            var questionRepository = InfrastructureFactory.QuestionRepository();
            // A single consumables repository is shared by the streaks action provider and the
            // battle action provider, so both modes see the same stock.
            var consumablesRepository = new ConsumablesRepository(new UnityStocksRepository());
            var pushNotifications = InfrastructureFactory.PushNotifications();
            // Shared by the lives refill service and the item request starter, so both schedule
            // local notifications through the same Notificator and translator.
            var localNotificationsService = new LocalNotificationsService(Notificator.New(), translator);
            var clock = InfrastructureFactory.Clock();
            var errorReporter = InfrastructureFactory.ErrorReporter();
            Utils.TimeLogger.StopWatch("Infraestructure 3");
            Utils.TimeLogger.StartWatch("Infraestructure 4");
            var pendingGameRepository = InfrastructureFactory.PendingGameRepository();
            var gameRepository = new GameRepository();
            var settingsRepository = InfrastructureFactory.SettingsRepository();
            var appboyLogin = new AppboyLogin();
            // Routes every translation key the translator cannot find to the error reporter, for
            // as long as the translator lives.
            translator.OnKeyNotFound += errorReporter.ReportTranslationKeyNotFound;
            // One hot error stream for API failures. ActionProvider, SaveUserAccountSettings,
            // UpdateTeamUserLevel and the streaks action provider push into it, and
            // SubscribeToErrors subscribes at the end of Start. A Subject does not replay, so
            // errors pushed before that subscription never reach the alert.
            var apiErrors = new Subject<Exception>();
            // The service's synchronizeLives field is left unset here, because the ActionProvider
            // that supplies it does not exist yet. It is assigned near the end of Start.
            var livesRefillService = new LivesRefillService(clock, localNotificationsService, translator, featureChecker);
            var classicInterstitialService = AdsFactory.CreateClassicInterstitialAdsEntryPoint();
            var streaksInterstitialService = AdsFactory.CreateStreaksInterstitialAdsEntryPoint();
            var bannerService = AdsFactory.CreateBannerAdsEntryPoint("banner");
            var socialModuleAuthenticator = new SocialModuleAuthenticator();

            // Handed to ActionProvider below, which exposes the social and team actions built on
            // it.
            var teamsAuthenticationService =
                new TeamsAuthenticationService(socialModuleAuthenticator, InfrastructureFactory.SessionStore(),
                    playerDetails, metrics);
            Utils.TimeLogger.StopWatch("Infraestructure 4");
            Utils.TimeLogger.StartWatch("Infraestructure 5");
            var descriptionRepository = new LocalProgressRepository();
            // Wraps the local progress repository. ActionProvider and the progress widget factory
            // both receive this same instance.
            var progressPresenterService = new ProgressPresenterService(descriptionRepository);
            var gamesBadgeService = new GamesBadgeService();
            var gameLanguageService = InfrastructureFactory.GameLanguageService();
            var questionService = InfrastructureFactory.QuestionService();
            var shopService = InfrastructureFactory.ShopService();
            var inventoryService = InfrastructureFactory.InventoryService();
            var audioToggler = new AudioToggler();
            var levelResourceLoader=new LevelResourceLoader();
            // Both image providers share one LevelResourceLoader. The category provider feeds the
            // progress widgets; the collection provider feeds the character modal and the
            // collections widget.
            var categoryImagesProvider = new ProgressImagesProvider(1, levelResourceLoader);
            var collectionImagesProvider = new ProgressImagesProvider(3, levelResourceLoader);
            // Each provider is given the other as its source provider, so both must be constructed
            // before either link is made.
            categoryImagesProvider.SetSourceProvider(collectionImagesProvider);
            collectionImagesProvider.SetSourceProvider(categoryImagesProvider);
            Utils.TimeLogger.StopWatch("Infraestructure 5");
            Utils.TimeLogger.StopWatch("Infraestructure");
            Utils.TimeLogger.StartWatch("Views");
            // LoadResource returns prefab assets, not scene objects. The Instantiate calls below
            // clone them under the canvas.
            var homeViewComponent = LoadResource<UnityHomeView>();
            var loadingView = LoadResource<ForegroundSpinnerLoaderView>();
            var backgroundLoadingView = LoadResource<BackgroundSpinnerLoaderView>();
            var willyLoadingView = LoadResource<WillyLoaderView>();
            var modalView = LoadResource<ModalWidget>();
            var dockWidgetView = LoadResource<UnityDockWidget>();
            var userHeaderView = LoadResource<UnityUserHeaderView>();
            var containerComponent = LoadResource<SocialModulePopupContainer>();
            var tutorialViewComponent = LoadResource<UnityTutorialView>();
            var friendInvitationViewComponent = LoadResource<UnityFriendInvitationReceiver>();
            // The invitation receiver is instantiated and set up early because ActionProvider
            // takes the live instance, not the prefab.
            var friendInvitationReceiver = Instantiate(friendInvitationViewComponent);
            friendInvitationReceiver.Setup(metrics);
            // The tutorial view exists before any lazy view is declared, because several
            // postInstantiate callbacks below capture it and call SetView on the instance they
            // create.
            var tutorialView = Instantiate(tutorialViewComponent);
            var homeView = Instantiate(homeViewComponent);
            var backgroundSpinnerLoader = Instantiate(backgroundLoadingView);
            var dockWidget = Instantiate(dockWidgetView);
            var willyLoader = Instantiate(willyLoadingView);
            var modalWidget = Instantiate(modalView);
            var userHeader = Instantiate(userHeaderView);
            // The foreground spinner must exist before the ModuleLoader on the next line, which
            // takes it, and before the many presenters that show it while loading.
            var loaderSpinner = Instantiate(loadingView);
            var socialContainer = Instantiate(containerComponent);
            Utils.TimeLogger.StopWatch("Views");
            Utils.TimeLogger.StartWatch("Lazy Views");
            moduleLoader = new ModuleLoader(loaderSpinner);
            // One question view serves all three game modes, so it is registered under Classic,
            // Streaks and Battle. Its callback gives it the sound player and attaches it to the
            // tutorial view.
            var questionView = CreateLazyView<UnityQuestionView>(new[] {Module.Classic, Module.Streaks, Module.Battle}, view =>
            {
                view.Setup(soundPlayer);
                tutorialView.SetView(view);
            });
            // NoModule passes an empty array, so views declared this way are never added to the
            // module loader.
            var landingView = CreateLazyView<LandingView>(NoModule());
            var termsAndConditionsView = CreateLazyView<UnityTermsAndConditionsWidget>(NoModule());
            var authenticationView = CreateLazyView<AuthenticationView>(NoModule());
            // The end-of-game modal gets the sound player and translator from its callback, not
            // through a constructor.
            var endGameModalView = CreateLazyView<UnityEndOfGameModal>(NoModule(), view => { view.Setup(soundPlayer, translator); });
            var socialTeamView = CreateLazyView<TeamsView>(NoModule(), view => { view.Setup(translator); });
            var gameInvitationModal = CreateLazyView<MatchInvitationModal>(NoModule(), view => { view.Setup(translator); });
            // The games view's callback hands it the match invitation modal declared just above,
            // so that modal must be declared first.
            var gamesView = CreateLazyView<UnityGamesView>(NoModule(),
                view => { view.Setup(translator, gameInvitationModal, soundPlayer); });
            var collectionsView = CreateLazyView<UnityCollectionsView>(NoModule());
            var minishopBuyModal = CreateLazyView<MinishopBuyModal>(NoModule());
            var missionsScreenView = CreateLazyView<MainView>(NoModule());
            var missionWinModal = CreateLazyView<MissionWinModal>(NoModule());
            var alertModalView = CreateLazyView<AlertModalWidget>(NoModule());
            var languageSelectionModal = CreateLazyView<UnityLanguageSelectionModal>(new[] { Module.Classic });
            // The another-chance modal is used in all three modes and joins the tutorial view as
            // soon as it is created.
            var anotherChanceModalView = CreateLazyView<AnotherChanceModal>(new[] {Module.Classic, Module.Streaks, Module.Battle},
                modal => { tutorialView.SetView(modal); });
            var outOfLivesModal = CreateLazyView<OutOfLivesModal>(NoModule());
            var extraTimeModal = CreateLazyView<ExtraTimePopup>(new[] { Module.Classic });
            var progressModal = CreateLazyView<ProgressCongratulationsModal>(NoModule());
            // The character modal is set up with the collection image provider, the same one later
            // given to CollectionWidget.
            var progressCharacterModal = CreateLazyView<ProgressCharacterModal>(NoModule(), view =>
            {
                view.Setup(collectionImagesProvider);
                tutorialView.SetView(view);
            });
            var shopScreenView = CreateLazyView<UnityShopScreenView>(NoModule());
            var shopPopupView = CreateLazyView<UnityShopPopupView>(NoModule());
            var purchaseModalView = CreateLazyView<PurchaseModalWidget>(NoModule());
            var settingsView = CreateLazyView<SettingsView>(NoModule());
            var userAccountSettingsView = CreateLazyView<UserAccountSettingsView>(NoModule());
            var characterSelectionModalView = CreateLazyView<UnityCharacterSelectionModal>(new[] { Module.Classic });
            var resignTurnModal = CreateLazyView<ResignTurnModal>(new[] { Module.Classic });
            var categoryModal = CreateLazyView<CategoryModal>(new[] { Module.Classic },
                modal => { modal.Setup(translator); });
            var characterWonModalView = CreateLazyView<CharacterWonModal>(new[] { Module.Classic },
                modal => { modal.Setup(soundPlayer); });
            // The board view belongs only to the Classic module and, like the question view, gets
            // the sound player and joins the tutorial view.
            var boardView = CreateLazyView<UnityBoardView>(new[] { Module.Classic }, view =>
            {
                view.Setup(soundPlayer);
                tutorialView.SetView(view);
            });
            var tryAgainModal = CreateLazyView<UnityStreaksModeTryAgainModal>(new[] { Module.Streaks });
            var streaksModeScreenView = CreateLazyView<UnityStreaksModeScreen>(new[] { Module.Streaks });
            var streaksRulesModal = CreateLazyView<StreaksRulesModal>(new[] { Module.Streaks });
            // Built here, among the streaks views, from the streaks repository; its only consumer
            // is the streaks main presenter.
            var streaksRulesPresenterService =
                new StreaksRulesPresenterService(InfrastructureFactory.StreakModeRepository());
            var battleModeView = CreateLazyView<UnityBattleModeView>(new[] { Module.Battle });
            var battleRulesModal = CreateLazyView<UnityBattleRulesModal>(new[] {Module.Battle});
            var endOfBattleModalView = CreateLazyView<UnityEndOfBattleModal>(new[] { Module.Battle },
                view => { view.Setup(soundPlayer, translator); });
            Utils.TimeLogger.StopWatch("Lazy Views");
            // The home view is eager, so it is attached to the tutorial view directly. Lazy views
            // attach themselves through their callbacks.
            tutorialView.SetUp(translator);
            tutorialView.SetView(homeView);
            var countryRepository = new CountryRepository();
            var countryCodesRepository = new CountryCodesRepository();
            // The country and account-settings actions are built outside ActionProvider. The same
            // countryRepository and countryCodesRepository instances are also passed to
            // ActionProvider, so both paths share them.
            var retrieveCountries = new RetrieveCountries(countryCodesRepository, new RetrieveCountryNames());
            // This action also pushes into the shared apiErrors stream.
            var saveUserAccountSettings = new SaveUserAccountSettings(settingsGateway, countryRepository, apiErrors);
            Utils.TimeLogger.StartWatch("Presenters");
            Utils.TimeLogger.StartWatch("Presenters 1");
            // ActionProvider takes most gateways and services. Every later presenter gets its
            // individual actions by calling methods on it, so it must be built before any of them.
            var actionProvider = new ActionProvider(classicModeGateway, authenticationGateway, inventoryGateway,
                playerDetails, pushNotifications, clock, pendingGameRepository, settingsRepository, rouletteGateway,
                settingsGateway, missionsGateway, friendsGateway, minishopGateway, metrics, apiErrors, featureChecker,
                teamsAuthenticationService, progressPresenterService, gamesBadgeService, abTestingGateway,
                progressGateway, livesRefillService,
                appSettingsService, consumablesRepository, gameLanguageService, inventoryService,
                battleGateway, battleRepository, questionService, friendInvitationReceiver, countryRepository,
                countryCodesRepository, apiErrors);

            var retrieveAccountSettings =
                new RetrieveAccountSettings(actionProvider.RetrieveUserLocation(), playerDetails);
            // The link and unlink factories share the one modal widget and foreground spinner. The
            // link factory is reused by the social widgets, the account settings screen and the
            // friends screen.
            var linkAccountPresenterFactory = new LinkAccountPresenterFactory(modalWidget,
                actionProvider.CheckSocialAccount(), actionProvider.LinkSocialAccount(), playerDetails,
                actionProvider.DoSocialLogInWithFacebook(), translator, loaderSpinner);
            var unlinkAccountPresenterFactory = new UnlinkAccountPresenterFactory(modalWidget,
                actionProvider.UnlinkSocialAccount(), playerDetails, translator, loaderSpinner);
            var featureService = InfrastructureFactory.FeaturesService();
            // Power-up widgets are built from currency, power-up and feature services. The factory
            // is shared by the classic, streaks and battle question presenters.
            var powerUpWidgetPresenterFactory = new PowerUpsWidgetPresenterFactory(actionProvider.GetCurrency(),
                actionProvider.PowerUpService(),
                featureService);
            var missionTimerPopup = new MissionTimedUpPopup(alertModalView);
            // The root navigator wraps the module loader. Every screen-specific navigator below
            // wraps this one, and its PresenterContext is assigned only near the end of Start.
            var navigator = new Navigator(moduleLoader);
            Utils.TimeLogger.StopWatch("Presenters 1");
            Utils.TimeLogger.StartWatch("Presenters 2");
            var boardModal = new BoardModal(modalWidget, translator);
            var boardNavigator = new BoardNavigator(navigator);
            var livesCounterWidgetFactory = new LivesCounterWidgetFactory(actionProvider.GetCurrency(), livesRefillService,
                actionProvider.SynchronizeInventory(), translator);
            var payToRefillLivesPresenterService = new PayToRefillLivesPresenterService(appSettingsService,
                actionProvider.HasEnoughCurrency(), actionProvider.PayToRefillLives());
            var dockWidgetNavigator = new DockWidgetNavigator(navigator);
            // The dock presenter is built early because the social module starter, shop, teams,
            // home, games, settings and friends presenters all take it. It is not passed through
            // CreatePresenter.
            var dockWidgetPresenter = new DockWidgetPresenter(actionProvider.RetrieveGames(),
                dockWidget, dockWidgetNavigator, gamesBadgeService,
                pushNotifications.ForegroundNotifications(),
                modalWidget, translator, featureChecker, metrics);
            // Shared by the home and games presenters. It is not registered as hideable.
            var userHeaderPresenter = new UserHeaderPresenter(actionProvider.SynchronizeInventory(),
                actionProvider.GetCurrency(), playerDetails, userHeader, livesCounterWidgetFactory,
                inventoryService, AdsFactory.VipPassSubscriptionChecker(), featureChecker, backgroundSpinnerLoader);
            Utils.TimeLogger.StopWatch("Presenters 2");
            Utils.TimeLogger.StartWatch("Presenters 3");
            var socialModuleTracker = new TrackSocialModuleEvent(metrics);
            // Item request claims add currency to the player. The contribution handler wraps the
            // claim with the social popup container and error reporting.
            var requestItem = new ClaimPartialItemRequest(ItemRequestConfirmationServiceFactory.Create(),
                actionProvider.AddCurrency(), playerDetails);
            var requestContribution = new ClaimItemRequestContribution(socialContainer, requestItem, errorReporter,
                translator.Translate("TID_inbox_error"));
            var itemRequestStarter = new ItemRequestStarter(translator, localNotificationsService);
            var socialModuleStarter = new SocialModuleStarter(GetComponent<InternetChecker>(), playerDetails, featureChecker, socialContainer, dockWidgetPresenter,
                socialModuleTracker, requestContribution, itemRequestStarter);
            // The social module starts during Start, not on first use. The matching static
            // Shutdown runs in OnApplicationQuit.
            socialModuleStarter.Initialize();

            // Stays null when the shop feature is off. The out-of-lives presenter, the minishop
            // factory and the streaks and battle question presenters then receive null.
            ShopPopupPresenter purchaseWidgetPresenter = null;
            if (featureChecker.IsShopEnabled())
            {
                var purchaseModal = new PurchaseModal(purchaseModalView, translator);
                var shopWidgetFactory = new ShopWidgetPresenterFactory(shopService, translator, loaderSpinner,
                    purchaseModal, AdsFactory.VipPassSubscriptionChecker(), featureChecker, metrics);
                // Both shop presenters share one widget factory. Only the popup presenter is kept,
                // because other presenters take it.
                purchaseWidgetPresenter = CreatePresenter(new ShopPopupPresenter(shopPopupView, shopWidgetFactory));
                CreatePresenter(new ShopScreenPresenter(shopScreenView, shopWidgetFactory, dockWidgetPresenter,
                    inventoryService));
            }

            Utils.TimeLogger.StopWatch("Presenters 3");
            Utils.TimeLogger.StartWatch("Presenters 4");
            CreatePresenter(new TeamsPresenter(socialTeamView, dockWidgetPresenter, inventoryService,
                itemRequestStarter));
            var outOfLivesNavigator = new OutOfLivesNavigator(navigator);
            // Out-of-lives is kept because home, games, friends, streaks and battle lobby all take
            // this same instance.
            var outOfLivesPresenter = CreatePresenter(new OutOfLivesPresenter(outOfLivesModal, purchaseWidgetPresenter,
                outOfLivesNavigator, livesCounterWidgetFactory,
                livesRefillService, payToRefillLivesPresenterService, featureChecker, metrics, loaderSpinner));
            var languageSelectionModalPresenter =
                CreatePresenter(new LanguageSelectionModalPresenter(languageSelectionModal, gameLanguageService));
            var gameCreationWidgetFactory = new GameCreationWidgetFactory(actionProvider.CreateGame(),
                actionProvider.CreateGameAgainstOpponent(), actionProvider.GetFriends(), translator,
                gameLanguageService,
                actionProvider.SearchUsers(), actionProvider.FilterFriends(), featureChecker,
                languageSelectionModalPresenter, loaderSpinner);
            var minishopWidgetPresenterFactory = new MinishopWidgetPresenterFactory(minishopBuyModal,
                purchaseWidgetPresenter, actionProvider.ExchangeGoldForPowerUps(), InfrastructureFactory.MinishopService(),
                loaderSpinner, featureService, translator, metrics);
            // The character selection presenter is not registered through CreatePresenter, so
            // HideAllPresenters does not reach it.
            var characterSelectionModalPresenter = new CharacterSelectionModalPresenter(
                characterSelectionModalView, translator, minishopWidgetPresenterFactory, featureChecker);

            var tutorialEventPublisher = InfrastructureFactory.TutorialEventPublisher();
            Utils.TimeLogger.StopWatch("Presenters 4");
            Utils.TimeLogger.StartWatch("Presenters 5");
            // The board presenter is kept because the tutorial and friends presenters take it.
            var boardPresenter = CreatePresenter(new BoardPresenter(
                actionProvider.StartStep(), actionProvider.ResignGame(), actionProvider.ResignTurn(),
                actionProvider.AutoAddFriendsOnPlay(), actionProvider.RetrieveUserProgress(),
                actionProvider.HasGameInProgress(), boardView, loaderSpinner,
                playerDetails, boardModal, characterWonModalView, categoryModal, resignTurnModal,
                characterSelectionModalPresenter, minishopWidgetPresenterFactory, gameCreationWidgetFactory,
                classicInterstitialService, boardNavigator, featureChecker, tutorialEventPublisher, metrics));

            var missionWidgetPresenterFactory = new MissionWidgetPresenterFactory(actionProvider.RetrieveMissionProgress(),
                actionProvider.LoseMission(), actionProvider.StartMission(), navigator, missionTimerPopup, metrics,
                featureChecker, featureService, backgroundSpinnerLoader, translator);
            var battleButtonWidgetFactory = new BattleButtonWidgetPresenterFactory(featureChecker, willyLoader, backgroundSpinnerLoader,
                new BattleButtonWidgetNavigator(navigator), actionProvider.RefreshBattle(), soundPlayer,
                bannerService, translator, metrics);
            Utils.TimeLogger.StopWatch("Presenters 5");
            Utils.TimeLogger.StartWatch("Presenters 6");
            var endOfGameModalPresenter = CreatePresenter(new EndOfGameModalPresenter(endGameModalView, playerDetails));
            var homeNavigator =
                new HomeNavigator(navigator, metrics);
            var appRater = new FenixAppRater(AppRaterFactory.Create(translator), playerDetails, featureChecker, FirebaseFeatureFactory.FeatureConfigService());
            var progressWidgetPresenterFactory = new ProgressWidgetPresenterFactory(actionProvider.RetrieveUserProgress(), bannerService,
                categoryImagesProvider, progressCharacterModal,
                progressModal, progressPresenterService, metrics,
                actionProvider.GetAdvanceStage(), actionProvider.AddCurrency(), appSettingsService, inventoryService, tutorialEventPublisher,
                actionProvider.SynchronizeInventory(), appRater, featureChecker, homeNavigator);
            var socialWidgetPresenterFactory = new SocialWidgetPresenterFactory(linkAccountPresenterFactory,
                actionProvider.GetFriends(), playerDetails, featureChecker, translator, loaderSpinner,
                metrics);
            var collapsibleLayoutPresenterFactory = new CollapsibleLayoutPresenterFactory();
            var rankingNavigator = new RankingNavigator(navigator);
            // The ranking view is declared here, after the presenter phase has begun, because only
            // the ranking presenter uses it.
            var socialRankingModal = CreateLazyView<RankingView>(NoModule());
            CreatePresenter(new RankingPresenter(socialRankingModal, socialModuleStarter,
                actionProvider.RetrieveUserLocation(), socialContainer, rankingNavigator, loaderSpinner));
            // The home presenter is kept so the progress widget's level updates can be hooked on
            // the next lines.
            var homePresenter = CreatePresenter(new HomePresenter(actionProvider.RetrieveGames(), actionProvider.ResumeGameIfPending(),
                actionProvider.HasEnoughCurrency(), featureChecker, bannerService, homeView, dockWidgetPresenter,
                userHeaderPresenter, missionWidgetPresenterFactory, progressWidgetPresenterFactory,
                outOfLivesPresenter, homeNavigator, actionProvider.SynchronizeInventory(),
                AdsFactory.VipPassSubscriptionChecker(), featureService, backgroundSpinnerLoader, willyLoader,
                tutorialEventPublisher, translator, battleButtonWidgetFactory));
            var updateTeamUserLevel = new UpdateTeamUserLevel(InfrastructureFactory.SocialTeamsGateway(), actionProvider.RetrieveUserProgress(), apiErrors);
            // On each level update the team level action's observable is subscribed with no
            // handlers. The event argument is ignored, and any result is dropped.
            homePresenter.progressWidgetPresenter.OnLevelUpdate += _ => updateTeamUserLevel.Execute().Subscribe();
            var gamesNavigator = new GamesNavigator(navigator);
            CreatePresenter(new GamesPresenter(actionProvider.RetrieveGames(), actionProvider.ResumeGame(),
                actionProvider.RetrieveGameSummary(),
                actionProvider.GetGameState(), actionProvider.RejectGameInvitation(),
                actionProvider.CreateGameAgainstOpponent(),
                actionProvider.HasEnoughCurrency(), actionProvider.GameSummariesRepository(), gamesBadgeService,
                bannerService, gamesView, dockWidgetPresenter, userHeaderPresenter, endOfGameModalPresenter,
                collapsibleLayoutPresenterFactory, socialWidgetPresenterFactory, outOfLivesPresenter, gamesNavigator,
                loaderSpinner, willyLoader, clock,
                AdsFactory.VipPassSubscriptionChecker()));
            Utils.TimeLogger.StopWatch("Presenters 6");
            Utils.TimeLogger.StartWatch("Presenters 7");
            // One another-chance presenter is shared by the classic, streaks and battle question
            // presenters. It is not registered as hideable.
            var anotherChancePresenter = new AnotherChancePresenter(anotherChanceModalView, actionProvider.GetAnotherChancePrice(), InfrastructureFactory.TutorialEventPublisher(), InfrastructureFactory.TutorialService(), metrics);
            var classicQuestionNavigator =
                new ClassicQuestionNavigator(navigator, classicInterstitialService, featureChecker);
            // The type name is qualified because the classic, streaks and battle modes each define
            // a QuestionPresenter, and all three receive the same questionView.
            var questionPresenter = CreatePresenter(new ClassicMode.Presentation.QuestionPresenter(
                actionProvider.GetNextStep(), actionProvider.StartGuessing(), actionProvider.ClassicGuess(),
                actionProvider.ClassicTimeUp(), actionProvider.BombPowerUp(), actionProvider.CanBuyExtraTime(),
                actionProvider.ExtraTime(), actionProvider.SkipPowerUp(),
                actionProvider.DoubleGuessPowerUp(), questionView, extraTimeModal, powerUpWidgetPresenterFactory, loaderSpinner,
                anotherChancePresenter, actionProvider.TryToUseAnotherChance(),
                classicQuestionNavigator, featureChecker, tutorialEventPublisher, metrics));
            var registrationModalView = new RegistrationModal(modalWidget, translator);
            var authenticationNavigator = new AuthenticationNavigator(navigator);
            CreatePresenter(new AuthenticationPresenter(
                actionProvider.Login(), actionProvider.RegisterEmailUser(), actionProvider.ResetPassword(),
                authenticationView, loaderSpinner, registrationModalView, metrics, authenticationNavigator,
                actionProvider.DoSocialLogInWithFacebook()));
            var landingNavigator = new LandingNavigator(navigator);
            Utils.TimeLogger.StopWatch("Presenters 7");
            Utils.TimeLogger.StartWatch("Presenters 8");
            // The authentication service is taken from ActionProvider. It later receives
            // deeplinking and decides the first screen in InitGame.
            var authenticationService = actionProvider.AuthenticationService();
            var applicationLanguage = InfrastructureFactory.ApplicationLanguage();
            var termsAndConditionsModalPresenter = new TermsAndConditionsModalPresenter(termsAndConditionsView,
                playerDetails, actionProvider.IsEuropeanUnionMember(), metrics);
            var landingPresenter = CreatePresenter(new LandingPresenter(
                termsAndConditionsModalPresenter, actionProvider.DoSocialLogInWithFacebook(),
                landingView, loaderSpinner, metrics, landingNavigator, applicationLanguage));
            // The alert gets HideAllPresenters as a delegate over the field, so presenters
            // registered after this line are still hidden when the alert calls it.
            var apiErrorAlert = new ApiErrorAlert(modalWidget, HideAllPresenters, translator,
                authenticationNavigator);
            var userNameValidator = new UserNameValidator();
            var passwordValidator = new PasswordValidator();
            var userWidget = new UserAccountSettingsModal(translator, modalWidget);
            // Takes the landing presenter and both link factories. Its settingsPresenter field is
            // filled after the settings presenter exists.
            var userAccountSettingsPresenter = CreatePresenter(new UserAccountSettingsPresenter(
                userAccountSettingsView, retrieveAccountSettings, retrieveCountries, saveUserAccountSettings,
                actionProvider.Logout(), actionProvider.Login(), linkAccountPresenterFactory,
                unlinkAccountPresenterFactory, landingPresenter, loaderSpinner, playerDetails,userWidget, userNameValidator, passwordValidator));
            // The settings presenter takes the account settings presenter in its constructor; the
            // reverse link is assigned near the end of Start.
            var settingsPresenter = CreatePresenter(new SettingsPresenter(actionProvider.RetrieveSettings(),
                actionProvider.SaveSettings(),
                actionProvider.ToggleSetting(), actionProvider.Logout(), playerDetails, settingsView, audioToggler,
                landingPresenter, dockWidgetPresenter, userAccountSettingsPresenter,
                new SettingsModal(modalWidget, translator), translator, loaderSpinner));
            Utils.TimeLogger.StopWatch("Presenters 8");
            Utils.TimeLogger.StartWatch("Presenters 9");
            // Wraps the streaks interstitial service. The streaks question presenter receives both
            // the strategy and the raw service.
            var cyclicInterstitialStrategy = new CyclicInterstitialStrategy(streaksInterstitialService);
            var deeplinkingNavigator = new DeeplinkingNavigator(navigator);
            var deeplinking = new Notifications.Presentation.Deeplinking(pushNotifications,
                actionProvider.RetrieveGames(), actionProvider.ResumeGame(), actionProvider.RetrieveGameSummary(),
                actionProvider.SynchronizeInventory(),
                loaderSpinner, deeplinkingNavigator);
            // Deeplinking is set on the authentication service by setter, after both exist, rather
            // than through a constructor.
            authenticationService.SetDeeplinking(deeplinking);
            // The streaks actions come from their own provider, built on the shared game
            // repository, streaks gateway, consumables and another-chance repositories. Currency
            // checks and spending come from ActionProvider.
            var challengeActionsProvider = new StreaksModeActionProvider(gameRepository, streakModeGateway, apiErrors,
                actionProvider.PowerUpsUsed(), consumablesRepository, anotherChanceUsesRepository,
                gameLanguageService,
                actionProvider.HasEnoughCurrency(), actionProvider.SubstractCurrency(), metrics);
            var streaksModeMainNavigator =
                new StreaksModeMainNavigator(navigator);
            var streaksModeQuestionPresenter = CreatePresenter(new StreaksMode.Presentation.QuestionPresenter(
                questionView, tryAgainModal, purchaseWidgetPresenter,
                challengeActionsProvider.SendGuesses, challengeActionsProvider.StartGame,
                challengeActionsProvider.Guess,
                challengeActionsProvider.TimeUp, challengeActionsProvider.GetCurrentQuestion,
                challengeActionsProvider.GetCurrentStreak, challengeActionsProvider.GetCurrentGoal,
                actionProvider.BombPowerUp(), actionProvider.GetAnotherChancePrice(),
                challengeActionsProvider.TryToUseAnotherChance, actionProvider.HasEnoughLives(),
                actionProvider.SubstractCurrency(), anotherChanceUsesRepository, powerUpWidgetPresenterFactory,
                minishopWidgetPresenterFactory, cyclicInterstitialStrategy, streaksInterstitialService,
                anotherChancePresenter, outOfLivesPresenter, featureChecker, metrics, actionProvider.AddCrowns(), 
                loaderSpinner));
            var streaksScreenPresenter = CreatePresenter(new StreaksMainPresenter(
                streaksModeScreenView, challengeActionsProvider.StartGame, challengeActionsProvider.GetChallenge,
                actionProvider.HasEnoughLives(),
                streaksModeQuestionPresenter, outOfLivesPresenter, streaksModeMainNavigator,
                streaksRulesModal, streaksRulesPresenterService, metrics, loaderSpinner));
            // The main presenter takes the question presenter in its constructor, so the back
            // reference is assigned here once both exist.
            streaksModeQuestionPresenter.streaksMainPresenter = streaksScreenPresenter;
            Utils.TimeLogger.StopWatch("Presenters 9");
            Utils.TimeLogger.StartWatch("Presenters 10");
            var battleContentPresenterFactory = new BattleContentPresenterFactory(playerDetails);
            var battleActionProvider = new BattleModeActionProvider(consumablesRepository, actionProvider.HasEnoughCurrency(),
                actionProvider.SubstractCurrency(), anotherChanceUsesRepository, metrics);
            var battleNavigator = new BattleNavigator(navigator);
            var battleQuestionNavigator = new BattleQuestionNavigator(navigator);
            var endOfBattleModalPresenter = CreatePresenter(new EndOfBattleModalPresenter(endOfBattleModalView,
                actionProvider.FinishBattle(), loaderSpinner, translator, soundPlayer));
            // The three pending-guess actions each read a feature toggle service. Send goes to the
            // battle mode presenter; save and delete go to the battle question presenter.
            var sendPendingGuess = new SendPendingGuess(battleGateway,
                InfrastructureFactory.PendingGuessRepository(), FirebaseFeatureFactory.FeatureToggleService(),
                InfrastructureFactory.BattleRepository());
            var savePendingGuess = new SavePendingGuess(FirebaseFeatureFactory.FeatureToggleService(),
                InfrastructureFactory.PendingGuessRepository(), gameLanguageService);
            var deletePendingGuess = new DeletePendingGuess(FirebaseFeatureFactory.FeatureToggleService(), 
                InfrastructureFactory.PendingGuessRepository());
            // The battle lobby factory reuses the shared out-of-lives presenter and minishop
            // factory.
            var battleLobbyWidgetPresenterFactory = new BattleLobbyWidgetPresenterFactory(actionProvider.StartBattle(),
                loaderSpinner, actionProvider.HasEnoughLives(), outOfLivesPresenter, minishopWidgetPresenterFactory, translator, metrics);
            // The battle category modal is Battle-only and gets the translator once created.
            var battleCategoryView = CreateLazyView<UnityBattleCategoryModal>(new[] {Module.Battle}, modal =>
            {
                modal.Setup(translator);
            });
            CreatePresenter(new BattleModePresenter(
                battleModeView, endOfBattleModalPresenter, battleNavigator, battleContentPresenterFactory,
                battleLobbyWidgetPresenterFactory, actionProvider.GetCachedBattle(), actionProvider.RefreshBattle(), 
                playerDetails, translator, metrics, battleRulesModal, InfrastructureFactory.BattleModeService(),
                FirebaseFeatureFactory.FeatureConfigService(), anotherChanceUsesRepository,
                sendPendingGuess, loaderSpinner, InfrastructureFactory.BattleAdsService(),
                InfrastructureFactory.BattleDelayScheduler(),
                battleCategoryView, minishopWidgetPresenterFactory));
            CreatePresenter(new BattleMode.Presentation.QuestionPresenter(
                questionView, actionProvider.GuessBattle(), backgroundSpinnerLoader,
                actionProvider.FindQuestion(), battleQuestionNavigator, actionProvider.BombPowerUp(), featureChecker,
                purchaseWidgetPresenter, powerUpWidgetPresenterFactory,
                battleActionProvider.TryToUseAnotherChance, anotherChancePresenter, metrics,
                InfrastructureFactory.BattleAdsService(), savePendingGuess, deletePendingGuess));
            Utils.TimeLogger.StopWatch("Presenters 10");
            Utils.TimeLogger.StartWatch("Presenters 11");
            var missionsNavigator = new MainNavigator(navigator);
            CreatePresenter(new MainPresenter(missionsScreenView, missionsNavigator, missionWinModal, loaderSpinner,
                soundPlayer,
                actionProvider.ClaimMissionReward(), actionProvider.RetrieveMissionProgress(), new TaskPresenterFactory(translator)));
            var tutorialService = InfrastructureFactory.TutorialService();
            // The tutorial presenter is tied to the board presenter and the classic guess action,
            // and shares the tutorial event publisher fetched earlier.
            CreatePresenter(new TutorialPresenter(tutorialView, actionProvider.ClassicGuess(), boardPresenter,
                bannerService, tutorialService, tutorialEventPublisher, metrics));
            var recyclerScrollPresenterFactory = new RecyclerScrollPresenterFactory();
            // The friends view is instantiated eagerly, inline, under the canvas.
            CreatePresenter(new FriendsPresenter(actionProvider.GetFriends(), actionProvider.CreateGameAgainstOpponent(),
                actionProvider.FilterFriends(), actionProvider.SearchUsers(), actionProvider.RetrieveGames(),
                actionProvider.HasEnoughCurrency(), Instantiate(LoadResource<UnityFriendsView>()), boardPresenter,
                outOfLivesPresenter, dockWidgetPresenter, loaderSpinner, linkAccountPresenterFactory,
                recyclerScrollPresenterFactory));
            // The collections widget uses the collection image provider and the character modal
            // declared among the lazy views.
            var progressWidget = new CollectionWidget(collectionImagesProvider, progressCharacterModal);
            CreatePresenter(new CollectionsPresenter(collectionsView, progressWidget, missionsNavigator,
                recyclerScrollPresenterFactory, actionProvider.RetrieveStages(), metrics, loaderSpinner));
            // The home view gets the sound player only now, after all presenters are wired.
            homeView.Setup(soundPlayer);
            // Closes the gap left when the lives refill service was built before ActionProvider
            // existed.
            livesRefillService.synchronizeLives = actionProvider.SynchronizeLives();
            userAccountSettingsPresenter.settingsPresenter = settingsPresenter;
            // The presenter context receives the same hideable list that CreatePresenter has been
            // filling, and the navigator gets the context only once all presenters are built.
            var constructionPresenterContext = new ConstructionPresenterContext(hideablePresenters);
            navigator.PresenterContext = constructionPresenterContext;
            Utils.TimeLogger.StopWatch("Presenters 11");
            Utils.TimeLogger.StopWatch("Presenters");
            Utils.TimeLogger.StartWatch("Others Context");
            // The debug canvas is set up after the landing presenter exists, since its presenter
            // takes it.
            ShowDebugCanvas(landingPresenter);
            HandleUnityReportedErrors(errorReporter);
            // Subscribed after all producers are wired but before PresentGame, so errors raised
            // while the first screen loads reach the alert.
            SubscribeToErrors(apiErrors, apiErrorAlert, playerDetails, errorReporter);
            ApplySoundSetting(audioToggler, settingsRepository);
            Utils.TimeLogger.StopWatch("Others Context");
            Utils.TimeLogger.StopWatch("Context", true);
            // Runs last, so the first navigation happens only after the whole graph and the error
            // subscription exist.
            PresentGame(authenticationService, landingNavigator);
        }
        
        /// <summary>
        /// The debug canvas is created under this component's own transform instead of the canvas,
        /// and it is registered with no module. Its presenter is shown at once and can hide all
        /// registered presenters.
        /// </summary>
        private void ShowDebugCanvas(LandingPresenter landingPresenter) 
        {
            var debugCanvasComponent = CreateLazyView<DebugCanvas>(NoModule(), transform);
            var debugModePresenter = new DebugModePresenter(debugCanvasComponent, landingPresenter, HideAllPresenters);
            debugModePresenter.Present();
        }

        /// <summary>
        /// The path is built as "Prefabs/" plus the name PrefabsMapper gives for T. Unity's
        /// Resources.Load returns null when no asset of type T exists at that path.
        /// </summary>
        private static T LoadResource<T>() where T : UnityEngine.Object
        {
            var prefabName = PrefabsMapper.GetName<T>();
            var resource = Resources.Load<T>("Prefabs/" + prefabName);
            return resource;
        }

        private void TrackLowMemoryEvents(Metrics metrics)
        {
            // The handler stays attached for the life of the application, because Start never
            // detaches it.
            Application.lowMemory += metrics.LowMemory;
        }

        /// <summary>
        /// InitGame is deferred one frame with NextFrame rather than run inside Start. OnLoadFinish
        /// fires once for each value InitGame emits: once on the landing path, and on the session
        /// path as many times as the reloaded session emits.
        /// </summary>
        private void PresentGame(AuthenticationService authenticationService,
            LandingNavigator landingNavigator)
        {
            Observable.NextFrame().Subscribe(_ =>
            {
                InitGame(authenticationService, landingNavigator)
                    .Subscribe(__ => { OnLoadFinish(); });
            });
        }

        /// <summary>
        /// With a valid session, the session is reloaded and home is shown only when that
        /// observable completes; an error skips GoToHome. Without one, landing is shown at once and
        /// a single Unit is returned.
        /// </summary>
        private static IObservable<Unit> InitGame(AuthenticationService authenticationService,
            LandingNavigator landingNavigator)
        {
            if (authenticationService.SessionIsValid())
            {
                return authenticationService.ReloadValidSession()
                    .DoOnCompleted(landingNavigator.GoToHome)
                    .AsUnitObservable();
            }

            landingNavigator.GoToLanding();
            return Observable.ReturnUnit();
        }

        /// <summary>
        /// Set in Awake so the 60 fps target applies before Start's heavy setup runs.
        /// </summary>
        private void Awake()
        {
            Application.targetFrameRate = 60;
        }

        /// <summary>
        /// The subscription is never disposed, so every later error on the stream is handled for
        /// the lifetime of the app.
        /// </summary>
        private static void SubscribeToErrors(IObservable<Exception> apiErrors,
            ApiErrorAlert apiErrorAlert, PlayerDetails playerDetails, ErrorReporter errorReporter)
        {
            apiErrors.Subscribe(error =>
                HandleErrors(apiErrorAlert, playerDetails, errorReporter, error));
        }

        /// <summary>
        /// Only Error and Exception log entries are reported. Warnings, asserts and plain logs are
        /// ignored, so HandleErrors' own Debug.Log output does not loop back here.
        /// </summary>
        private static void HandleUnityReportedErrors(ErrorReporter errorReporter)
        {
            Application.logMessageReceived += delegate(string message, string trace, LogType type)
            {
                if (type.Equals(LogType.Exception) || type.Equals(LogType.Error))
                {
                    errorReporter.ReportUncapturedError(message, trace);
                }
            };
        }

        /// <summary>
        /// Each error is logged first. A NetworkError shows the network alert and is not reported.
        /// An InvalidSession shows the unexpected-error alert and resets player details without
        /// reporting. Any other error shows the unexpected-error alert and is sent to the error
        /// reporter.
        /// </summary>
        private static void HandleErrors(ApiErrorAlert apiErrorAlert,
            PlayerDetails playerDetails,
            ErrorReporter errorReporter, Exception error)
        {
            Debug.Log("Error handler executed: " + error + ", " + error.Message + "\nStackTrace:\n" +
                          error.StackTrace);
            if (error is NetworkError)
            {
                apiErrorAlert.ShowNetworkError();
            }
            else
            {
                apiErrorAlert.ShowUnexpectedError();
                if (error is InvalidSession)
                {
                    playerDetails.Reset();
                }
                else
                {
                    errorReporter.ReportCapturedError(error);
                }
            }
        }

        /// <summary>
        /// Hides presenters in the order they were registered, and only those that went through
        /// CreatePresenter.
        /// </summary>
        private void HideAllPresenters()
        {
            hideablePresenters.ForEach(presenter => { presenter.Hide(); });
        }

        /// <summary>
        /// Because this method is declared on Context, the single-argument Instantiate calls in
        /// Start resolve here, so each eager view is parented under the canvas.
        /// </summary>
        private T Instantiate<T>(T prefab) where T : UnityEngine.Object
        {
            return UnityEngine.Object.Instantiate(prefab, canvas.transform);
        }

        private static void ApplySoundSetting(AudioToggler audioToggler, SettingsRepository settingsRepository)
        {
            // Applies the stored sound toggle once at startup, after the settings presenter that
            // can later change it has been built.
            audioToggler.Toggle(settingsRepository.Get(ToggleProperty.Sound));
        }

        /// <summary>
        /// Returns the same instance with its own type, so registration can wrap a constructor call
        /// inline and the result still be kept.
        /// </summary>
        private T CreatePresenter<T>(T presenter) where T : Hideable
        {
            hideablePresenters.Add(presenter);
            return presenter;
        }

        /// <summary>
        /// Convenience overload that parents the lazy view under the canvas.
        /// </summary>
        private LazyInit<T> CreateLazyView<T>(Module[] usedByModules,
            Action<T> postInstantiate = null) where T : UnityEngine.Object
        {
            return CreateLazyView(usedByModules, canvas.transform, postInstantiate);
        }

        /// <summary>
        /// Builds one LazyInit whose factory instantiates the prefab under the given transform, and
        /// adds that single wrapper to the loader once per listed module. For example, Classic,
        /// Streaks and Battle give three Add calls with the same view; an empty array gives none.
        /// </summary>
        private LazyInit<T> CreateLazyView<T>(Module[] usedByModules, Transform transform,
            Action<T> postInstantiate = null) where T : UnityEngine.Object
        {
            Utils.TimeLogger.StartWatch(typeof(T).Name);
            var view = new LazyInit<T>(prefab => UnityEngine.Object.Instantiate(prefab, transform), postInstantiate);
            usedByModules.ForEach(module => { moduleLoader.Add(module, view); });
            Utils.TimeLogger.StopWatch(typeof(T).Name);
            return view;
        }

        /// <summary>
        /// Returns a new empty array on each call, so each view declared with it has no module
        /// registration.
        /// </summary>
        private Module[] NoModule()
        {
            return new Module[] { };
        }

        private void OnApplicationQuit()
        {
            // Shutdown is static, so it does not need the starter instance that Start built and
            // initialized.
            SocialModuleStarter.Shutdown();
        }
    }
}
