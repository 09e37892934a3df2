/*
 * Resolves a pending anticheat guess left for the current battle by sending it to the gateway as
 * one incorrect answer. It then stores the returned battle and clears the pending guesses. A guess
 * is only sent when it belongs to the given battle id and the battle is active or waiting for
 * opponents. With the toggle on, the chain ends by cleaning the repository, even after an error;
 * with the toggle off, it emits one Unit and does nothing else.
 */
using System.Collections.Generic;
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.Inventory.Core;
using Garvotor.Fenix.Shared.Core.Service;
using UniRx;

namespace Garvotor.Fenix.Test.Unit.BattleMode.Core.Actions.AntiCheat
{
    public class SendPendingGuess
    {
        private const int INCORRECT_ANSWER = -1;

        private readonly BattleGateway battleGateway;
        private readonly PendingGuessesRepository pendingGuessesRepository;
        private readonly FeatureToggleService featureToggleService;
        private readonly BattleRepository battleRepository;

        public SendPendingGuess()
        {
        }

        public SendPendingGuess(BattleGateway battleGateway,
            PendingGuessesRepository pendingGuessesRepository, FeatureToggleService featureToggleService,
            BattleRepository battleRepository)
        {
            this.battleGateway = battleGateway;
            this.pendingGuessesRepository = pendingGuessesRepository;
            this.featureToggleService = featureToggleService;
            this.battleRepository = battleRepository;
        }

        public virtual IObservable<UniRx.Unit> Execute(long currentBattleId, BattleState state)
        {
            // FirstOrDefault emits even when no guess passes the filter, so Clean runs after a
            // skipped send as well as after a sent one. The Catch makes a failed find or update
            // also end in Clean.
            return featureToggleService.IsEnabled("duel_battle_anticheat_questions")
                ? pendingGuessesRepository.Find()
                    .Where(pendingGuess => isTheSameBattleId(currentBattleId, pendingGuess) && BattleIsActive(state))
                    .SelectMany(pendingGuess => UpdateGame(pendingGuess))
                    .Do(battleRepository.Put)
                    .FirstOrDefault()
                    .AsUnitObservable()
                    .SelectMany(_ => { return pendingGuessesRepository.Clean(); })
                    .Catch<UniRx.Unit, System.Exception>(exception => { return pendingGuessesRepository.Clean(); })
                : Observable.ReturnUnit();
        }

        private static bool isTheSameBattleId(long currentBattleId, PendingGuess pendingGuess)
        {
            return pendingGuess.BattleId == currentBattleId;
        }

        private static bool BattleIsActive(BattleState state)
        {
            // Any other state makes the filter reject the guess, so it is never sent and only
            // cleaned.
            return state == BattleState.ACTIVE || state == BattleState.WAITING_OPPONENTS;
        }

        private IObservable<BattleGame> UpdateGame(PendingGuess pendingGuess)
        {
            // The pending question is submitted with INCORRECT_ANSWER and the flag false, and with
            // an empty consumables list.
            var answers = new List<BattleAnswer>
            {
                new BattleAnswer(pendingGuess.QuestionId, INCORRECT_ANSWER, false)
            };

            return battleGateway.UpdateGame(pendingGuess.BattleMatchMode, pendingGuess.Category,
                pendingGuess.Language, answers, new List<ConsumablesRepository.ConsumableUsed>());
        }
    }
}
