/*
 * Requests a game's roulette and its reward by game id, each as an observable.
 */
using UniRx;

namespace Garvotor.Fenix.RewardRoulette.Core.Domain{
	
	public interface RouletteGateway
	{
		IObservable<Roulette> RequestRoulette(long gameId);
		IObservable<Reward> RequestRouletteReward(long gameId);
	}
}
