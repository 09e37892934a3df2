/*
 * Declares the interstitial ad contract, whose Show emits Unit, together with string placement ids
 * for the second-chance and reward roulette ad slots.
 */
namespace Garvotor.Fenix.Shared.UnityDelivery.Ads{

	public interface InterstitialService{
		void Request();
		IObservable<UniRx.Unit> Show();
	}
	
	public static class PlacementIds{
		public const string ClassicSecondChance = "classic-second-chance";
		public const string SingleModeSecondChance = "single-mode-second-chance";
		public const string RewardRoulette = "reward-roulette";
	}
}
