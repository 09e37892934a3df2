/*
 * Passes straight through to the rules repository. Callers ask whether the battle rules should be
 * shown and report when they have been; the repository alone decides what later answers follow.
 */
using Garvotor.Fenix.BattleMode.Core.Domain;

namespace Garvotor.Fenix.BattleMode.Core {
    public class BattleRulesService {
        private readonly BattleRulesRepository battleRulesRepository;

        protected BattleRulesService() {
        }

        public BattleRulesService(BattleRulesRepository battleRulesRepository) {
            this.battleRulesRepository = battleRulesRepository;
        }

        public virtual bool ShouldShowRules() {
            return battleRulesRepository.ShouldShow();
        }

        public virtual void RulesShown() {
            battleRulesRepository.RulesShown();
        }
    }
}
