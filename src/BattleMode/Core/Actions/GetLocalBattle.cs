/*
 * Returns the battle held in the local repository synchronously, without contacting the gateway,
 * as a Maybe that is empty when none is stored.
 */
using Garvotor.Fenix.BattleMode.Core.Domain;
using Functional.Maybe;

namespace Garvotor.Fenix.BattleMode.Core.Actions
{
    public class GetLocalBattle
    {
        private readonly BattleRepository battleRepository;

        protected GetLocalBattle()
        {
        }

        public GetLocalBattle(BattleRepository battleRepository)
        {
            this.battleRepository = battleRepository;
        }

        public virtual Maybe<BattleGame> Execute()
        {
            return battleRepository.Get();
        }
    }
}
