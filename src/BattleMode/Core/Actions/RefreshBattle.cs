/*
 * Fetches the current battle from the gateway and makes the local repository match it before
 * passing the result on. After that, GetLocalBattle returns the same state the server sent.
 */
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.BattleMode.Core.Actions
{
    public class RefreshBattle
    {
        private readonly BattleGateway battleGateway;
        private readonly BattleRepository battleRepository;
        private readonly IObserver<System.Exception> errorPublisher;

        protected RefreshBattle()
        {
        }

        public RefreshBattle(BattleGateway battleGateway, BattleRepository battleRepository,
            IObserver<System.Exception> errorPublisher)
        {
            this.battleGateway = battleGateway;
            this.battleRepository = battleRepository;
            this.errorPublisher = errorPublisher;
        }

        public virtual IObservable<Maybe<BattleGame>> Execute()
        {
            return battleGateway.RetrieveGame()
                .Do(UpdateCacheRepository)
                .PublishError(errorPublisher);
        }

        /// <summary>
        /// A present battle replaces the stored one, and an absent one clears it, so the cache
        /// never keeps a battle that the gateway no longer returns.
        /// </summary>
        private void UpdateCacheRepository(Maybe<BattleGame> remoteBattle)
        {
            remoteBattle.Do(battleRepository.Put)
                .DoWhenAbsent(battleRepository.Clear);
        }
    }
}
