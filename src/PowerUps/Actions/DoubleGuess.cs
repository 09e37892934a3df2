/*
 * Spends a double-guess power-up through PowerUpService for the given category, mode and step
 * type. It reports only whether the receipt succeeded.
 */
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;

namespace Garvotor.Fenix.PowerUps.Actions
{
	public class DoubleGuess
	{
		readonly PowerUpService powerUpService;
		
		public DoubleGuess()
		{
		}
		
		public DoubleGuess(PowerUpService powerUpService)
		{
			this.powerUpService = powerUpService;
		}

		public virtual bool Execute(Category category, GameMode gameMode, string stepType)
		{
			var receipt = this.powerUpService.UsePowerUp(PowerUp.DoubleGuess, category, gameMode, stepType);
			return receipt.Succeed();
		}
	}
}
