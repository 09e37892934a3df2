/*
 * Debug dropdown that overrides the application language. A fixed list of display names and ids
 * fills the dropdown in order, so a dropdown index is also a list index; choosing an entry sets or
 * clears the override on the ApplicationLanguage service, and on startup the dropdown is
 * positioned on the current override.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.Shared.Core.Factories;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.DevelopmentTools.DebugMenu.Components
{
	public class LanguageComponent : MonoBehaviour
	{
		/// <summary>
		/// Pairs a display name with the id string that is compared against and passed to
		/// ApplicationLanguage.
		/// </summary>
		private class Language
		{
			public Language(string name, LanguageCode id)
			{
				Name = name;
				// Enum ids are stored through ToString, the same form SelectCurrentLanguage
				// compares with.
				Id = id.ToString();
			}

			public Language(string name, string id)
			{
				Name = name;
				Id = id;
			}

			public string Name { get; private set; }

			public string Id { get; private set; }
		}

		/// <summary>
		/// Sentinel id of the Default entry; selecting it clears the override rather than setting
		/// one.
		/// </summary>
		private const string DefaultLanguageCode = "--";

		[SerializeField] private Dropdown LanguageSelectorDropdown;

		private readonly List<Language> availableLanguages;

		private List<Dropdown.OptionData> languages;

		public LanguageComponent()
		{
			availableLanguages = new List<Language>
			                     {
				                     new Language("Default", DefaultLanguageCode),
				                     new Language("Spanish", LanguageCode.es),
				                     new Language("Catalan", LanguageCode.es),
				                     new Language("English", LanguageCode.en),
				                     new Language("French", LanguageCode.fr),
				                     new Language("Italian", LanguageCode.it),
				                     new Language("Portuguese", LanguageCode.pt),
				                     new Language("Russian", LanguageCode.ru),
				                     new Language("Turkish", LanguageCode.tr),
				                     new Language("German", LanguageCode.de),
				                     new Language("Danish", LanguageCode.da),
				                     new Language("Finnish", LanguageCode.fi),
				                     new Language("Norwegian", LanguageCode.nb),
				                     new Language("Dutch", LanguageCode.nl),
				                     new Language("Swedish", LanguageCode.sv),
				                     new Language("Vietnamese", LanguageCode.vi)
			                     };
		}

		private void Awake()
		{
			// Options are replaced, not appended, so entry i of the dropdown is
			// availableLanguages[i].
			var options = availableLanguages.Select(language => new Dropdown.OptionData(language.Name));
			LanguageSelectorDropdown.options.Clear();
			LanguageSelectorDropdown.options.AddRange(options);
			// Runs before the listener is attached, so positioning the dropdown does not write an
			// override back.
			SelectCurrentLanguage();
			LanguageSelectorDropdown.onValueChanged.AddListener(OnLanguageChanged);
		}

		private void OnLanguageChanged(int selectedId)
		{
			var applicationLanguage = InfrastructureFactory.ApplicationLanguage();
			if (availableLanguages[selectedId].Id == DefaultLanguageCode)
			{
				applicationLanguage.ClearOverride();
			}
			else
			{
				applicationLanguage.SetOverride(availableLanguages[selectedId].Id);
			}
		}

		private void SelectCurrentLanguage()
		{
			var appLanguage = InfrastructureFactory.ApplicationLanguage();
			// Index 0 is the Default entry, shown when no override is set.
			var currentLanguageIndex = 0;
			if (appLanguage.HasOverride())
			{
				// First takes the earliest entry with a matching id, so when two entries share an
				// id the earlier one is shown; an override with no entry throws
				// InvalidOperationException.
				var currentLanguage = availableLanguages.First(language => language.Id == appLanguage.Get().ToString());
				currentLanguageIndex = availableLanguages.IndexOf(currentLanguage);
			}

			LanguageSelectorDropdown.value = currentLanguageIndex;
		}
	}
}
