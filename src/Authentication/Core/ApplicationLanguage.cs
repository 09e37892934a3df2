/*
 * Declares how the app picks its language: a LanguageCode, a code string for the translator, a
 * default, and an optional override that can be set, checked and cleared. LanguageCode lists
 * fourteen two-letter codes.
 */
namespace Garvotor.Fenix.Authentication.Core
{
	public interface ApplicationLanguage
	{
		LanguageCode Get();
		string GetLanguageCodeForTranslator();
		bool HasOverride();
		void SetOverride(string language);
		void ClearOverride();
		string GetDefault();
	}
	
	public enum LanguageCode
	{
		en,
		es,
		it,
		tr,
		fr,
		pt,
		ru,
		de,
		da,
		fi,
		nb,
		nl,
		sv,
		vi
	}
}
