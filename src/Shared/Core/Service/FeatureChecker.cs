/*
 * Answers whether each app feature is on by looking up a fixed key in the FeatureToggleService it
 * was given. There is one virtual method per feature, so a subclass can override any single
 * answer.
 */
namespace Garvotor.Fenix.Shared.Core.Service
{
    public class FeatureChecker
    {
        private readonly FeatureToggleService featureToggleService;
        private readonly ABTestingService abTestingService;
        
        /// <summary>
        /// Leaves both fields null, so a subclass built through it must override every method it
        /// lets callers use, since the base versions read featureToggleService.
        /// </summary>
        protected FeatureChecker()
        {
        }

        public FeatureChecker(FeatureToggleService featureToggleService, ABTestingService abTestingService)
        {
            this.featureToggleService = featureToggleService;
            this.abTestingService = abTestingService;
        }

        public virtual bool IsMissionEnabled()
        {
            return featureToggleService.IsEnabled("missions_enabled");
        }

        public virtual bool IsPostulateABTestingUsersEnabled()
        {
            return featureToggleService.IsEnabled("postulate_ab_testing_users_enabled");
        }

        public virtual bool IsShowTeamsEnabled()
        {
            return featureToggleService.IsEnabled("teams_enabled");
        }

        public virtual bool IsLivesEnabled()
        {
            return featureToggleService.IsEnabled("lives_enabled");
        }

        public virtual bool IsTeamUserLevelEnabled()
        {
            return featureToggleService.IsEnabled("team_user_level");
        }

        /// <summary>
        /// InfrastructureFactory reads this on the first ShopGateway() and ShopService() calls to
        /// choose between the HTTP and Unity implementations and the local or dummy ones.
        /// </summary>
        public virtual bool IsShopEnabled()
        {
            return featureToggleService.IsEnabled("shop_enabled_v2");
        }

        public virtual bool IsItemRequestEnabled()
        {
            return featureToggleService.IsEnabled("teams_item_request_enabled_v2");
        }

        /// <summary>
        /// Decides, at the first FeaturesService() call, whether the inventory-backed or the dummy
        /// service is built.
        /// </summary>
        public virtual bool IsMiniShopEnabled()
        {
            return featureToggleService.IsEnabled("mini_shop_enabled");
        }

        public virtual bool IsBattleModeEnabled()
        {
            return featureToggleService.IsEnabled("duel_battle_enabled");
        }

        /// <summary>
        /// Decides, at the first TutorialEventPublisher() call, which publisher is cached.
        /// </summary>
        public virtual bool IsTutorialEnabled()
        {
            return featureToggleService.IsEnabled("tutorial_enabled");
        }

        public virtual bool IsProgressScreenEnabled()
        {
            return featureToggleService.IsEnabled("progress_screen_enabled");
        }
        
        public virtual bool IsAppRaterEnable()
        {
            return featureToggleService.IsEnabled("app_rater_enabled");
        }
        
        public virtual bool IsAppSharerEnable()
        {
            return featureToggleService.IsEnabled("app_sharer_enabled_v2");
        }

        public virtual bool AreVipSubscriptionsEnabled()
        {
            return featureToggleService.IsEnabled("vip_subscriptions_enabled");
        }

        /// <summary>
        /// Returns false without consulting the toggle service, unlike the other checks.
        /// </summary>
        public virtual bool IsMainFeaturesLockedByUserLevel()
        {
            return false;
        }

        public virtual bool IsSearchUsersEnabled()
        {
            return featureToggleService.IsEnabled("search_users_enabled");
        }
        
        public virtual bool IsRankingEnabled()
        {
            return featureToggleService.IsEnabled("ranking_enabled");
        }
    }
}
