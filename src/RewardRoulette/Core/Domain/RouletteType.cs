/*
 * Roulette kinds: free, video, or no content.
 */
using UnityEngine;

namespace Garvotor.Fenix.RewardRoulette.Core.Domain{
	
	public enum RouletteType
	{
		FREE,
		VIDEO,
		NO_CONTENT
	}
	
}
