/*
 * Builds and hands out one shared instance of each gateway, repository and service the app uses.
 * Each object is created on its first request and kept in a static field for every later call. An
 * accessor builds its dependencies by calling other accessors, so one request can build a chain:
 * InventoryGateway() builds UrlResolver(), which builds ApiEnvironments() and PlayerDetails(),
 * which builds SettingsRepository(), plus HttpGateway() and SessionStore(). Where a feature toggle
 * picks the implementation, only the first call's toggle value counts, because later calls return
 * the cached object. Building the authentication gateway also registers a relogin service on the
 * shared HTTP gateway.
 */
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.Authentication.Core.Domain;
using Garvotor.Fenix.Authentication.Core.Infrastructure;
using Garvotor.Fenix.Authentication.Core.Service;
using Garvotor.Fenix.ABTesting.Core.Actions;
using Garvotor.Fenix.ABTesting.Core.Domain;
using Garvotor.Fenix.ABTesting.Core.Infrastructure;
using Garvotor.Fenix.BattleMode.Core;
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.BattleMode.Core.Domain.Services;
using Garvotor.Fenix.BattleMode.Infraestructure;
using Garvotor.Fenix.BattleMode.Infraestructure.AntiCheat;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.ClassicMode.Core.Infrastructure;
using Garvotor.Fenix.DevelopmentTools;
using Garvotor.Fenix.ClassicMode.Core;
using Garvotor.Fenix.Friends.Core.Domain;
using Garvotor.Fenix.Friends.Infrastructure;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Inventory.Infrastructure;
using Garvotor.Fenix.Minishop.Core;
using Garvotor.Fenix.Minishop.Core.Domain;
using Garvotor.Fenix.Minishop.Infrastructure;
using Garvotor.Fenix.Missions.Core;
using Garvotor.Fenix.Missions.Infrastructure;
using Garvotor.Fenix.Notifications.Core;
using Garvotor.Fenix.Notifications.Infrastructure;
using Garvotor.Fenix.PlayerSettings.Core;
using Garvotor.Fenix.PlayerSettings.Core.Domain;
using Garvotor.Fenix.PlayerSettings.Infrastructure;
using Garvotor.Fenix.Progress.Core.Domain;
using Garvotor.Fenix.Progress.Infrastructure;
using Garvotor.Fenix.RewardRoulette.Core.Domain;
using Garvotor.Fenix.RewardRoulette.Core.Infrastructure;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Fenix.Shared.Infrastructure.Service;
using Garvotor.Fenix.Shop.Infrastructure;
using Garvotor.Fenix.Shop.Infrastructure.UnityWrappers;
using Garvotor.Fenix.Shop.Services;
using Garvotor.Fenix.Social.Core.Actions;
using Garvotor.Fenix.Social.Core.Domain;
using Garvotor.Fenix.Social.Infrastructure;
using Garvotor.Fenix.StreaksMode.Core;
using Garvotor.Fenix.StreaksMode.Infrastructure;
using Garvotor.Fenix.AppSettings.Core;
using Garvotor.Fenix.AppSettings.Core.Domain.Services;
using Garvotor.Fenix.AppSettings.Core.Infrastructure;
using Garvotor.Fenix.Tutorial.Presentation.Events;
using Garvotor.Fenix.Tutorial.Domain;
using Garvotor.Fenix.Shared.UnityDelivery;
using Garvotor.Fenix.Shared.UnityDelivery.Ads;
using Garvotor.UnityTranslationClient;
using Garvotor.Utils.UniqueId;
using UniRx;

namespace Garvotor.Fenix.Shared.Core.Factories
{
    /// <summary>
    /// All fields start null and only the accessors below fill them; nothing in this class clears
    /// them, so each instance lasts as long as the static state does.
    /// </summary>
    public static class InfrastructureFactory
    {
        private static PushNotifications pushNotifications;
        private static PlayerDetails playerDetails;
        private static PendingGameRepository pendingGameRepository;
        private static SessionStore sessionStore;
        private static SystemClock clock;
        private static Metrics metrics;
        private static ErrorReporter errorReporter;
        private static UniqueIdProvider uniqueIdProvider;
        private static InventoryGateway inventoryApiGateway;
        private static FriendsGateway friendsGateway;
        private static FacebookImageRepository facebookImageRepository;
        private static FacebookGateway facebookGateway;
        private static ApiEnvironments apiEnvironments;
        private static SettingsRepository settingsRepository;
        private static ApplicationLanguage applicationLanguage;
        private static StreaksModeGateway streaksModeGateway;
        private static RouletteGateway rouletteGateway;
        private static SettingsGateway settingsGateway;
        private static ClassicModeGateway classicModeGateway;
        private static AuthenticationGateway authenticationGateway;
        private static UrlResolver urlResolver;
        private static MissionsGateway missionsGateway;
        private static ProgressGateway progressGateway;
        private static ABTestingService abTestingService;
        private static FeatureChecker featureChecker;
        private static AuthenticationService authenticationService;
        private static ReloginService reloginService;
        private static AddUserNameIntoSocialModule addUserNameIntoSocialModule;
        /// <summary>
        /// Public, so code outside this class can store a gateway here before the first
        /// ABTestingGateway() call; the accessor then returns that object and never runs
        /// CreateABTestingGateway.
        /// </summary>
        public static ABTestingGateway abTestingGateway;
        private static AppSettingsGateway appSettingsGateway;
        private static AppSettingsService appSettingsService;
        private static ShopGateway shopGateway;
        private static MinishopGateway minishopGateway;
        private static BattleGateway battleGateway;
        private static BattleRepository battleRepository;
        /// <summary>
        /// Public like abTestingGateway: a gateway stored here from outside is what HttpGateway()
        /// returns. It is then shared by every HTTP-backed gateway built afterwards, and it is the
        /// one CreateAuthenticationApiGateway registers the relogin service on.
        /// </summary>
        public static HttpGateway httpGateway;
        private static StreaksRepository streaksRepository;
        private static AnotherChanceUsesRepository anotherChanceUsesRepository;
        private static InventoryService inventoryService;
        private static ShopService shopService;
        private static PurchaseAccreditationService purchaseAccreditationService;
        private static GameLanguageService gameLanguageService;
        private static MinishopService minishopService;
        private static QuestionRepository questionRepository;
        private static QuestionService questionService;
        private static BattleRulesService battleRulesService;
        private static BattleAdsService battleAdsService;
        private static BattleRulesRepository battleRulesRepository;
        /// <summary>
        /// Set only after InitializeTranslator finishes, so a call that throws leaves it false and
        /// the next call tries again.
        /// </summary>
        private static bool translatorInitialized;
        private static FeaturesService featuresService;
        private static TutorialEventPublisher tutorialEventPublisher;
        private static TutorialService tutorialService;
        private static PendingGuessesRepository pendingGuessesRepository;
        private static SocialTeamsGateway socialTeamsGateway;

        public static PushNotifications PushNotifications()
        {
            // The Android implementation is created whatever the platform; there is no branch
            // here.
            return pushNotifications ?? (pushNotifications = new AndroidPushNotifications());
        }

        public static PlayerDetails PlayerDetails()
        {
            // PlayerDetails is built over the shared SettingsRepository, which is created first if
            // no call has made it yet.
            return playerDetails ?? (playerDetails = new UnityPlayerDetails(SettingsRepository()));
        }

        public static ApplicationLanguage ApplicationLanguage()
        {
            return applicationLanguage ?? (applicationLanguage = new UnityApplicationLanguage());
        }

        public static PendingGameRepository PendingGameRepository()
        {
            return pendingGameRepository ?? (pendingGameRepository = new UnityPendingGameRepository());
        }

        public static SessionStore SessionStore()
        {
            return sessionStore ?? (sessionStore = new UnitySessionStore());
        }

        public static SystemClock Clock()
        {
            return clock ?? (clock = new SystemClock());
        }

        public static Metrics Metrics()
        {
            // The same Metrics instance is handed to ErrorReporter, HttpABTestingGateway and
            // BattleAdsService, so all of them report through one object.
            return metrics ?? (metrics = new Metrics(AmplitudeKey(), PlayerDetails()));
        }

        public static ErrorReporter ErrorReporter()
        {
            return errorReporter ?? (errorReporter = new ErrorReporter(Metrics()));
        }

        public static UniqueIdProvider UniqueIdProvider()
        {
            return uniqueIdProvider ?? (uniqueIdProvider = new UniqueIdProvider());
        }

        public static InventoryGateway InventoryGateway()
        {
            return inventoryApiGateway ?? (inventoryApiGateway = new HttpInventoryApiGateway(UrlResolver(), HttpGateway()));
        }

        public static ApiEnvironments ApiEnvironments()
        {
            return apiEnvironments ?? (apiEnvironments = new ApiEnvironments());
        }

        public static FacebookImageRepository FacebookImageRepository()
        {
            return facebookImageRepository ?? (facebookImageRepository = new FacebookImageRepository(FacebookGateway()));
        }

        public static FacebookGateway FacebookGateway()
        {
            return facebookGateway ?? (facebookGateway = new HttpFacebookGateway());
        }

        private static string AmplitudeKey()
        {
            // ClientEnviroment.IsDev returns false, so the second key is the one used.
            return ClientEnviroment.IsDev() ? "AMPLITUDE_DEV_API_KEY" : "AMPLITUDE_PROD_API_KEY";
        }

        public static RouletteGateway RouletteGateway()
        {
            return rouletteGateway ?? (rouletteGateway = new HttpRouletteApiGateway(UrlResolver(), HttpGateway()));
        }

        public static SettingsGateway SettingsGateway()
        {
            return settingsGateway ?? (settingsGateway = new HttpSettingsApiGateway(UrlResolver(), HttpGateway()));
        }

        public static MissionsGateway MissionsGateway()
        {
            return missionsGateway ?? (missionsGateway = new HttpMissionGateway(UrlResolver(), HttpGateway(), FeatureChecker()));
        }

        public static SettingsRepository SettingsRepository()
        {
            return settingsRepository ?? (settingsRepository = new UnitySettingsRepository());
        }

        public static ClassicModeGateway ClassicModeGateway()
        {
            return classicModeGateway ??
                   (classicModeGateway = new HttpClassicModeGateway(UrlResolver(), HttpGateway(), PlayerDetails(),
                                                                     FeatureChecker()));
        }

        public static AuthenticationGateway AuthenticationGateway()
        {
            // The gateway is built through a helper because building it also changes the shared
            // HTTP gateway; the ?? keeps that to the first call.
            return authenticationGateway ?? (authenticationGateway = CreateAuthenticationApiGateway());
        }

        private static HttpAuthenticationApiGateway CreateAuthenticationApiGateway()
        {
            HttpAuthenticationApiGateway gateway = new HttpAuthenticationApiGateway(UrlResolver(), UniqueIdProvider(), HttpGateway(), PlayerDetails(), SessionStore(), FeatureChecker());
            // ReloginService is given this very gateway, and the same object is what
            // AuthenticationGateway() caches, so relogin and ordinary callers share one instance.
            ReloginService reloginService = new ReloginService(PlayerDetails(), PushNotifications(), gateway);
            // Until AuthenticationGateway() has been called once, this class has registered no
            // relogin service on the shared HTTP gateway, so gateways used earlier run without
            // one.
            HttpGateway().SetReloginService(reloginService);
            return gateway;
        }

        public static FriendsGateway FriendsGateway()
        {
            // Unlike most HTTP gateways here, this one takes ApiEnvironments directly instead of
            // the UrlResolver.
            return friendsGateway ?? (friendsGateway = new HttpFriendsGateway(ApiEnvironments(), PlayerDetails().GetId, HttpGateway()));
        }

        public static SocialTeamsGateway SocialTeamsGateway()
        {
            // The endpoint comes from the static SocialModuleConfiguration value rather than from
            // UrlResolver.
            return socialTeamsGateway ?? (socialTeamsGateway = new HttpSocialTeamsGateway(SocialModuleConfiguration.TeamsEndPointRest, HttpGateway(), PlayerDetails()));
        }

        public static ProgressGateway ProgressGateway()
        {
            return progressGateway ?? (progressGateway = new HttpProgressGateway(UrlResolver(), HttpGateway(), FeatureChecker()));
        }

        public static ShopGateway ShopGateway()
        {
            // The toggle is read on every call, but only the first call that finds shopGateway
            // null picks the type. If that call sees the shop disabled, LocalShopGateway stays
            // cached even after the toggle turns on.
            if(FeatureChecker().IsShopEnabled())
                return shopGateway ?? (shopGateway = new HttpApiShopGateway(UrlResolver(), HttpGateway()));

            return shopGateway ?? (shopGateway = new LocalShopGateway());
        }

        public static ABTestingGateway ABTestingGateway()
        {
            return abTestingGateway ?? (abTestingGateway = CreateABTestingGateway());
        }

        public static FeatureChecker FeatureChecker()
        {
            // FeatureChecker reads toggles from the Firebase toggle service. Most HTTP gateways
            // take it, so the first gateway request also builds it and ABTestingService.
            return featureChecker ?? (featureChecker = new FeatureChecker(
                                          FirebaseFeatureFactory.FeatureToggleService(),
                                          ABTestingService()
                                      ));
        }

        /// <summary>
        /// The five arguments matter only on the first call; later calls return the cached service
        /// and ignore whatever they are given.
        /// </summary>
        public static AuthenticationService AuthenticationService(AppboyLogin appboyCampaign,
                                                                  PostulateUser postulateUser,
                                                                  TeamsAuthenticationService teamsAuthenticationService,
                                                                  AddCurrency addCurrency,
                                                                  FriendInvitationService friendInvitationService)
        {
            // Building the service also builds AppSettingsService() and ShopService(), which fixes
            // the shop implementation if nothing has yet.
            return authenticationService ?? (authenticationService = new AuthenticationService(PlayerDetails(),
                                                                                               appboyCampaign,
                                                                                               postulateUser,
                                                                                               FeatureChecker(),
                                                                                               teamsAuthenticationService,
                                                                                               AddUserNameIntoSocialModule(),
                                                                                               addCurrency,
                                                                                               AppSettingsService(),
                                                                                               ShopService(),
                                                                                               friendInvitationService));
        }

        public static BattleGateway BattleModeGateway()
        {
            // The same gateway is handed to QuestionService, so battle and question code share one
            // instance.
            return battleGateway ?? (battleGateway = new HttpBattleGateway(UrlResolver(), HttpGateway()));
        }

        public static BattleRepository BattleRepository()
        {
            return battleRepository ?? (battleRepository = new UnityBattleRepository());
        }

        public static StreaksModeGateway StreaksModeGateway()
        {
            return streaksModeGateway ?? (streaksModeGateway = new HttpStreaksModeApiGateway(UrlResolver(), HttpGateway()));
        }

        private static AppSettingsGateway AppSettingsGateway()
        {
            return appSettingsGateway ?? (appSettingsGateway = new HttpAppSettingsGateway(UrlResolver(), HttpGateway()));
        }

        public static AppSettingsService AppSettingsService()
        {
            return appSettingsService ?? (appSettingsService = CreateAppSettingsService());
        }

        /// <summary>
        /// The in-memory repository is made only here and not kept in a field, so the service holds
        /// the only reference to it.
        /// </summary>
        private static AppSettingsService CreateAppSettingsService()
        {
            InMemoryAppSettingsRepository appSettingsRepository = new InMemoryAppSettingsRepository(AppSettingsGateway());
            return new AppSettingsService(appSettingsRepository);
        }

        private static AddUserNameIntoSocialModule AddUserNameIntoSocialModule()
        {
            return addUserNameIntoSocialModule ?? (addUserNameIntoSocialModule = new AddUserNameIntoSocialModule(PlayerDetails()));
        }

        private static ABTestingGateway CreateABTestingGateway()
        {
            // Because IsDev is false, IsProd is true unless the app version contains "RC". A
            // non-RC build therefore always gets the HTTP gateway, and an RC build gets the local
            // one only when the debug storage reports the fake tag.
            if (!ClientEnviroment.IsProd() && DebugStorage.UsingFakeTag())
            {
                return new LocalAbTestingGateway();
            }

            return new HttpABTestingGateway(HttpGateway(), UrlResolver(), PlayerDetails(), Metrics());
        }

        private static ABTestingService ABTestingService()
        {
            return abTestingService ?? (abTestingService = new DefaultABTestingService(PlayerDetails()));
        }

        private static UrlResolver UrlResolver()
        {
            // Shared by most HTTP gateways here; it is built from the shared ApiEnvironments and
            // PlayerDetails.
            return urlResolver ?? (urlResolver = new LocalUrlResolver(ApiEnvironments(), PlayerDetails()));
        }

        private static HttpGateway HttpGateway()
        {
            // One SessionHttpGateway over the shared SessionStore serves every HTTP gateway. The
            // authentication gateway gets the same SessionStore, so both see the same session
            // state.
            return httpGateway ?? (httpGateway = new SessionHttpGateway(SessionStore()));
        }

        public static StreaksRepository StreakModeRepository()
        {
            return streaksRepository ?? (streaksRepository = new UnityStreaksRepository());
        }

        public static AnotherChanceUsesRepository AnotherChanceUsesRepository()
        {
            return anotherChanceUsesRepository ?? (anotherChanceUsesRepository = new UnityAnotherChanceUsesRepository());
        }

        public static ShopService ShopService()
        {
            // As in ShopGateway(), the toggle only matters on the first call that finds
            // shopService null.
            if(FeatureChecker().IsShopEnabled())
                return shopService ?? (shopService = new UnityShopService(new UnityPurchasingInitializer(),
                                                        new UnityProductsBuilder(),
                                                        new UnityStoreListener(),
                                                        ShopGateway(),
                                                        PurchaseAccreditationService(),
                                                        new UnitySubscriptionsChecker(ShopGateway(), new SubscriptionsDetailsFactory(), PlayerDetails())));

            // The dummy service gets its own new LocalShopGateway, not the one ShopGateway()
            // caches.
            return shopService ?? (shopService = new DummyShopService(new LocalShopGateway()));
        }

        public static InventoryService InventoryService()
        {
            return inventoryService ?? (inventoryService = new InventoryService());
        }

        public static PurchaseAccreditationService PurchaseAccreditationService()
        {
            return purchaseAccreditationService ?? (purchaseAccreditationService = new PurchaseAccreditationService());
        }

        public static void InitializeTranslator()
        {
            // Later calls return at once, so a language change after the first success does not
            // reach the translator through this method.
            if (translatorInitialized)
                return;

            var applicationLanguage = ApplicationLanguage();

            try
            {
                // Initialises with the translator code for the app language; if that language is
                // missing, the catch below falls back to the default language.
                TranslatorProvider.InitTranslator(applicationLanguage.GetLanguageCodeForTranslator());
            }
            catch (LanguageNotFoundException e)
            {
                // Only LanguageNotFoundException is caught; any other exception, or one thrown by
                // the fallback, leaves translatorInitialized false.
                UnityEngine.Debug.Log("Language not found:" + e.Message);
                TranslatorProvider.InitTranslator(applicationLanguage.GetDefault());
            }

            translatorInitialized = true;
        }

        public static TutorialEventPublisher TutorialEventPublisher()
        {
            // As with the shop, the toggle decides only on the first call; with tutorials
            // disabled, the Hide publisher is cached.
            if(!FeatureChecker().IsTutorialEnabled())
                return tutorialEventPublisher ?? (tutorialEventPublisher = new HideTutorialEventPublisher());

            return tutorialEventPublisher ?? (tutorialEventPublisher = new ShowTutorialEventPublisher());
        }

        public static TutorialService TutorialService()
        {
            // The repository comes from UnityInfrastructureFactory, so that factory's state is
            // involved too.
            return tutorialService ?? (tutorialService = new TutorialService(UnityInfrastructureFactory.TutorialRepository()));
        }

        public static GameLanguageService GameLanguageService()
        {
            return gameLanguageService ?? (gameLanguageService = new UnityGameLanguageService(ApplicationLanguage()));
        }

        public static MinishopService MinishopService()
        {
            // This goes through the accessors, so InventoryService() and AppSettingsService()
            // are built here if they have not run yet.
            return minishopService ?? (minishopService = new MinishopService(InventoryService(), AppSettingsService()));
        }

        public static MinishopGateway MinishopGateway()
        {
            return minishopGateway ?? (minishopGateway = new HttpMinishopApiGateway(UrlResolver(), HttpGateway()));
        }

        public static FeaturesService FeaturesService()
        {
            // With the mini shop enabled, the service shares the same InventoryService and
            // AppSettingsService instances as MinishopService; the toggle counts only on the first
            // call.
            if (FeatureChecker().IsMiniShopEnabled())
            {
                return featuresService ?? (featuresService = new FeaturesInventoryService(InventoryService(), AppSettingsService()));
            }
            else
            {
                return featuresService ?? (featuresService = new DummyFeaturesInventoryService());
            }
        }

        public static QuestionRepository QuestionRepository()
        {
            return questionRepository ?? (questionRepository = new UnityQuestionsRepository(PlayerDetails()));
        }

        public static QuestionService QuestionService()
        {
            return questionService ?? (questionService = new QuestionService(QuestionRepository(), BattleModeGateway(), 5));
        }

        public static BattleRulesService BattleModeService()
        {
            return battleRulesService ?? (battleRulesService = new BattleRulesService(BattleRulesRepository()));
        }

        public static BattleRulesRepository BattleRulesRepository()
        {
            return battleRulesRepository ?? (battleRulesRepository = new UnityBattleRulesRepository());
        }

        public static BattleAdsService BattleAdsService()
        {
            // The ads entry point and the Firebase config service are fetched only when this
            // service is first built.
            return battleAdsService ?? (battleAdsService = new BattleAdsService(AdsFactory.CreateBattleInterstitialAdsEntryPoint(), FirebaseFeatureFactory.FeatureConfigService(), Metrics()));
        }

        public static PendingGuessesRepository PendingGuessRepository()
        {
            return pendingGuessesRepository ?? (pendingGuessesRepository = new UnityPendingGuessRepository());
        }

        public static IScheduler BattleDelayScheduler()
        {
            // Not cached: each call reads UniRx's current default time-based scheduler, so a
            // scheduler swapped into DefaultSchedulers later is seen by later calls.
            return Scheduler.DefaultSchedulers.TimeBasedOperations;
        }
    }

}
