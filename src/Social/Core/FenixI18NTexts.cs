/*
 * Supplies the social module's text lookups by fetching the current translator from
 * TranslatorProvider on every call. The params overload fills the given values into the translated
 * text by position.
 */
using Garvotor.I18n;
using Garvotor.UnityTranslationClient;

namespace Garvotor.Fenix.Social.Core {
  public class FenixI18NTexts: I18nTexts {
    public string GetText(string key) {
      var translator = TranslatorProvider.GetTranslator();
      string result = translator.Translate(key);

      return result;
    }

    public string GetText(string key, params object[] replaceObj) {
      var translator = TranslatorProvider.GetTranslator();
      return translator.TranslateByPosition(key, replaceObj);
    }
  }
}
