/*
 * String keys for feature toggles. A constant's name often differs from its string value, so
 * search for both when renaming or tracing a toggle.
 */
namespace Garvotor.Fenix.Shared.Core.Factories{
	public static class FeatureToggles{
		public const string MissionIsEnabled = "missions_enabled";
		public const string ShowTeams = "teams_enabled";
		public const string PostulateABTestingUsers = "postulate_ab_testing_users_enabled";
		public const string Lives = "lives_enabled";
		/// <summary>
		/// This key has no enabled suffix, unlike most keys here; the same holds for
		/// BattleModeAntiCheatQuestions.
		/// </summary>
		public const string TeamUserLevel = "team_user_level";
		/// <summary>
		/// The _v2 suffix, also used in TeamsItemRequest and AppSharer, makes these keys distinct
		/// strings, so removing or changing it points to a different toggle.
		/// </summary>
		public const string Shop = "shop_enabled_v2";
		public const string TeamsItemRequest = "teams_item_request_enabled_v2";
		public const string MiniShopEnabled = "mini_shop_enabled";
		public const string BattleMode = "duel_battle_enabled";
		public const string Tutorial = "tutorial_enabled";
		public const string ProgressScreen = "progress_screen_enabled";
		public const string AppRater = "app_rater_enabled";
		public const string AppSharer = "app_sharer_enabled_v2";
		public const string VipSubscriptionsEnabled = "vip_subscriptions_enabled";
		public const string BattleModeAntiCheatQuestions = "duel_battle_anticheat_questions";
		public const string SearchUsersEnabled = "search_users_enabled";
		public const string Ranking = "ranking_enabled";
		
	}
}
