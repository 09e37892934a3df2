/*
 * Ends the duel reward through the battle gateway and clears the locally stored battle for each
 * value the gateway emits. If the gateway fails, the Do step never runs, so the local battle is
 * kept and the error goes through PublishError.
 */
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using UniRx;

namespace Garvotor.Fenix.BattleMode.Core.Actions
{
    public class FinishBattle
    {
        private readonly BattleGateway battleGateway;
        private readonly BattleRepository battleRepository;
        private readonly IObserver<System.Exception> errorPublisher;

        public FinishBattle(BattleGateway battleGateway, BattleRepository battleRepository,
            IObserver<System.Exception> errorPublisher)
        {
            this.battleGateway = battleGateway;
            this.battleRepository = battleRepository;
            this.errorPublisher = errorPublisher;
        }

        public IObservable<Unit> Execute()
        {
            return battleGateway.FinishReward(BattleMatchMode.DUEL)
                .Do(_ => { battleRepository.Clear(); })
                .PublishError(errorPublisher);
        }
    }
}
