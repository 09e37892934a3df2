/*
 * Roulette reward kinds: Gold or Empty.
 */
using UniRx;

namespace Garvotor.Fenix.RewardRoulette.Core.Domain
{
	public enum RewardType {
		Gold,
		Empty
	}
}
