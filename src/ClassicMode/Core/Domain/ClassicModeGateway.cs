/*
 * Declares the classic-mode server calls: creating a game for a language against anyone, a user id
 * or a Facebook id; resigning a game or a turn; listing game summaries; and rejecting invitations.
 * GuessAndGetNextStep sends the guesses, the consumables used, a QuestionRate and a step type in
 * one call and emits a GameAdvanced. Other calls fetch a game by id, either as a game in my turn
 * or as its state.
 */
using System.Collections.Generic;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using static Garvotor.Fenix.Inventory.Core.ConsumablesRepository;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.ClassicMode.Core.Domain
{
	public interface ClassicModeGateway
	{
		IObservable<GameInMyTurn> CreateGame(string language);

		IObservable<GameInMyTurn> CreateGameAgainstOpponent(string language, long opponentId);

		IObservable<GameInMyTurn> CreateGameAgainstFacebookOpponent(string language, string facebookId);

		IObservable<GameSummary> ResignGame(long gameId);

        IObservable<Unit> ResignTurn(long gameId);

		IObservable<List<GameSummary>> FindGameSummaries();

		IObservable<GameAdvanced> GuessAndGetNextStep(long gameId, List<PlayerGuess> guesses, List<ConsumableUsed> consumablesUsed,
			QuestionRate rate, string stepType);

		IObservable<Unit> RejectGameInvitation(long gameId);

		IObservable<GameInMyTurn> GetGameInMyTurn(long gameId);
		IObservable<GameState> GetGameState(long gameId);
	}
}
