/*
 * Minishop view contract. Show receives the power-up items plus one enable flag for each item
 * kind, and button presses come back through OnPowerUpButtonPressed with the chosen item.
 */
using System;
using System.Collections.Generic;
using Garvotor.Fenix.Minishop.Core.Domain;

namespace Garvotor.Fenix.Minishop.Presentation{

	public interface MinishopWidget
	{
		event Action<MinishopItem> OnPowerUpButtonPressed;
		void Show(
			List<MinishopItem> powerUps,
			bool bombEnabled,
			bool skipEnabled,
			bool doubleGuessEnabled,
			bool extraTimeEnabled,
			bool goldEnabled);
	}

}
