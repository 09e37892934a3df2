/*
 * Declares the new-game panel. It has events for create, text filter, random opponent and
 * language, plus random-opponent selection and a search reset. InstantiateOponentItems returns a
 * list of the requested number of items.
 */
using System;
using System.Collections.Generic;

namespace Garvotor.Fenix.ClassicMode.Presentation
{
	public interface GameCreationWidget
	{
		event Action OnCreateGame;

		event Action<string> OnFilter;

		event Action OnRandomOponent;
		event Action OnLanguageSelected;

		void Show();
		void Hide();
		List<OponentWidgetItem> InstantiateOponentItems(int amountOfItems);
		void SelectRandomOponent();
		void DeselectRandomOponent();
		void ResetSearchText();
		void SetLanguageString(string localizedLanguage);
	}
}
