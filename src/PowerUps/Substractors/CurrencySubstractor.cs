/*
 * Shared base of the stock and gold substractors, giving both the concept that is recorded with
 * each subtraction for the game mode being played.
 */
using System.Collections.Generic;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;

namespace Garvotor.Fenix.PowerUps.Substractors
{
    public class CurrencySubstractor
    {
        /// <summary>
        /// Only CLASSIC, STREAKS and BATTLE have a concept. Any other mode makes the dictionary
        /// indexer throw KeyNotFoundException.
        /// </summary>
        protected SubstractedAt GetConceptByGameMode(GameMode gameMode)
        {
            var concepts = new Dictionary<GameMode, SubstractedAt>();
            concepts.Add(GameMode.CLASSIC, SubstractedAt.ClassicGamePowerUps);
            concepts.Add(GameMode.STREAKS, SubstractedAt.StreaksPowerUps);
            concepts.Add(GameMode.BATTLE, SubstractedAt.BattlePowerUps);
            return concepts[gameMode];
        }
    }
}
