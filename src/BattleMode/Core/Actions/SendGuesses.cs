/*
 * Sends the player's answers for a battle round to the gateway, together with the consumables
 * used. For each battle the gateway returns, it first stores that battle locally and then reports
 * streak metrics. The metrics are read from the battle passed in rather than the updated one, and
 * only when a player id is known.
 */
using System.Collections.Generic;
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.Inventory.Core;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Infrastructure;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.BattleMode.Core.Actions
{
    public class SendGuesses
    {
        private readonly BattleGateway gateway;
        private readonly ConsumablesRepository consumablesRepository;
        private readonly BattleRepository battleRepository;
        private readonly GameLanguageService gameLanguageService;
        private readonly IObserver<System.Exception> errorPublisher;
        private readonly Metrics metrics;
        private readonly PlayerDetails playerDetails;

        protected SendGuesses()
        {
        }

        public SendGuesses(BattleGateway gateway, ConsumablesRepository consumablesRepository,
            BattleRepository battleRepository, GameLanguageService gameLanguageService,
            IObserver<System.Exception> errorPublisher, Metrics metrics, PlayerDetails playerDetails)
        {
            this.gateway = gateway;
            this.consumablesRepository = consumablesRepository;
            this.battleRepository = battleRepository;
            this.gameLanguageService = gameLanguageService;
            this.errorPublisher = errorPublisher;
            this.metrics = metrics;
            this.playerDetails = playerDetails;
        }

        public virtual IObservable<BattleGame> Execute(BattleGame previousBattle,
            Category category,
            List<BattleAnswer> answers)
        {
            // Take is called as soon as Execute runs, before anything subscribes, and its list is
            // sent with this update.
            List<ConsumablesRepository.ConsumableUsed> consumablesUsed = consumablesRepository.Take();
            return gateway.UpdateGame(previousBattle.BattleMatchMode, category,
                    gameLanguageService.GetForBattleMode(), answers, consumablesUsed)
                .Do(UpdateLocalRepository)
                .Do(_ => SendMetrics(previousBattle, answers))
                .PublishError(errorPublisher);
        }

        private void UpdateLocalRepository(BattleGame battleGame)
        {
            battleRepository.Put(battleGame);
        }

        private void SendMetrics(BattleGame battleGame, List<BattleAnswer> answers)
        {
            // With no player id the Maybe is empty, and no metric is sent.
            playerDetails.GetId().Do(userId =>
            {
                // For three answers the reported guess count is two.
                var guesses = answers.Count - 1; // last answer doesn't count
                // Chances come from previousBattle's progress for this player, which is the state
                // before this update was applied.
                var userAnswer = battleGame.GetProgress(userId).GetCurrentPlayerChances();
                metrics.BattleStreak(battleGame.HasOpponent(), guesses, userAnswer, battleGame.SecondsLeft());
            });
        }
    }
}
