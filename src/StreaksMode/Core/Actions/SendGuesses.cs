/*
 * Reports the whole guess history of the stored game to the server, together with the consumables
 * taken from the repository, and stores any game the server returns. Errors from the request are
 * passed to the shared error observer.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.Inventory.Core;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.StreaksMode.Core.Domain;
using Garvotor.Fenix.StreaksMode.Infrastructure;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.StreaksMode.Core.Actions
{
    public class SendGuesses
    {
        private readonly StreaksModeGateway gateway;
        private readonly GameRepository gameRepository;
        private readonly IObserver<System.Exception> errorPublisher;
        private readonly GameLanguageService gameLanguageService;
        private readonly ConsumablesRepository consumablesRepository;

        protected SendGuesses() { }

        public SendGuesses(StreaksModeGateway gateway, GameRepository gameRepository, ConsumablesRepository consumablesRepository,
                           IObserver<System.Exception> errorPublisher, GameLanguageService gameLanguageService)
        {
            this.gateway = gateway;
            this.gameRepository = gameRepository;
            this.consumablesRepository = consumablesRepository;
            this.errorPublisher = errorPublisher;
            this.gameLanguageService = gameLanguageService;
        }

        public virtual IObservable<StageState> Execute()
        {
            // Taken when Execute is called, not when the observable is subscribed, so the
            // consumables read here are fixed for this request.
            List<ConsumablesRepository.ConsumableUsed> consumablesUsed = consumablesRepository.Take();
            
            // Each StageState that carries a game replaces the stored game. A state without a game
            // leaves the current game and its history untouched.
            return gateway
                .SendGuesses(gameLanguageService.GetForStreaksMode(), 
                             gameRepository.Get().GuessesHistory(), 
                             consumablesUsed)
                .Do(stageState => stageState.Game.Do(gameRepository.Put))
                .PublishError(errorPublisher);
        }
    }
}
