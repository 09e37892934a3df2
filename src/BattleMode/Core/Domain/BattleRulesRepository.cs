/*
 * Tracks whether the battle rules should be shown, records that they were shown, and resets that
 * record.
 */
namespace Garvotor.Fenix.BattleMode.Core.Domain
{
	public interface BattleRulesRepository
	{
		bool ShouldShow();
		void RulesShown();

		void Reset();
	}
}
