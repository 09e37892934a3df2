/*
 * Streaks mode backend. It fetches the challenge, starts a game, and sends guesses together with
 * the consumables used, emitting the resulting stage state. Both game calls take a language code.
 */
using Garvotor.Fenix.Inventory.Core;
using Garvotor.Fenix.StreaksMode.Core.Domain;
using UniRx;
using PlayerGuess = Garvotor.Fenix.StreaksMode.Core.Domain.PlayerGuess;
using System.Collections.Generic;

namespace Garvotor.Fenix.StreaksMode.Infrastructure{
	
	public interface StreaksModeGateway
	{
		IObservable<Challenge> GetChallenge();

		IObservable<Game> StartGame(string languageCode);

		IObservable<StageState> SendGuesses(
			string languageCode,
			IEnumerable<PlayerGuess> guesses,
			List<ConsumablesRepository.ConsumableUsed> consumablesUsed);
	}
}
