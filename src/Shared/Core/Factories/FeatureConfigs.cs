/*
 * String keys for feature config lookups; for example, the key for battle polling states that its
 * value is in seconds.
 */
namespace Garvotor.Fenix.Shared.Core.Factories{
	public static class FeatureConfigs{

		public const string DuelBattlePolling = "duel_battle_polling_in_seconds";
		public const string DuelBattleShowAdsOnChances = "duel_battle_ads_on_chances";
		public const string AppRaterSinceDay = "app_rater_since_day";
	}
}
