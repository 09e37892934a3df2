/*
 * Spends an extra-time power-up, always in CLASSIC mode, and returns a fixed extra guessing time.
 */
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;

namespace Garvotor.Fenix.PowerUps.Actions
{
	public class ExtraTimePowerUp
	{
		readonly PowerUpService powerUpService;
		const int ExtraTimeForGuessing = 15;

		protected ExtraTimePowerUp()
		{
		}
		
		public ExtraTimePowerUp(PowerUpService powerUpService)
		{
			this.powerUpService = powerUpService;
		}

		public virtual int Execute(Category category, string stepType)
		{
			// The receipt is ignored, so 15 is returned whether or not the service succeeded.
			this.powerUpService.UsePowerUp(PowerUp.ExtraTime, category, GameMode.CLASSIC, stepType);
			return ExtraTimeForGuessing;
		}
	}
}
