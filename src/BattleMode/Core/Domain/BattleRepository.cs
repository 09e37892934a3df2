/*
 * Keeps a single BattleGame locally; Get returns a Maybe, so it can be empty.
 */
using Functional.Maybe;

namespace Garvotor.Fenix.BattleMode.Core.Domain
{
	public interface BattleRepository
	{
		Maybe<BattleGame> Get();

		void Put(BattleGame battle);
		void Clear();
	}
}
