/*
 * Opens the rules modal with the chances per player as text and emits Unit.
 */
using UniRx;

namespace Garvotor.Fenix.BattleMode.Presentation
{
    public interface BattleRulesModal
    {
        IObservable<Unit> Open(string chancesByPlayer);
    }
}
