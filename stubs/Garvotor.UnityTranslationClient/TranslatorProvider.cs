// Stand-in for Garvotor.UnityTranslationClient (translator set-up for Unity): only the members this game calls.
using System;
using System.Collections.Generic;
using Garvotor.Translation;

namespace Garvotor.UnityTranslationClient
{
    public static class TranslatorProvider
    {
        private static readonly HashSet<string> Languages = new HashSet<string>
        {
            "en", "es", "it", "tr", "fr", "pt", "ru", "de", "da", "fi", "nb", "nl", "sv", "vi"
        };

        private static Translator translator;

        /// <summary>The translator made by the last InitTranslator; null before the first.</summary>
        public static Translator GetTranslator() => translator;

        public static void InitTranslator(string language)
        {
            if (language == null || !Languages.Contains(language))
                throw new LanguageNotFoundException(language);
            translator = new Translator();
        }
    }

    public class LanguageNotFoundException : Exception
    {
        public LanguageNotFoundException(string language) : base("No translations for language '" + language + "'")
        {
        }
    }

    /// <summary>Named values for a parameterized text.</summary>
    public class MixedParams
    {
        public MixedParams(Dictionary<string, string> namedValues)
        {
            NamedValues = namedValues;
        }

        public Dictionary<string, string> NamedValues { get; }
    }

    public class MixedParamsBuilder
    {
        private readonly Dictionary<string, string> namedValues = new Dictionary<string, string>();

        public static MixedParamsBuilder NewInstance() => new MixedParamsBuilder();

        public MixedParamsBuilder SetNamedValue(string name, string value)
        {
            namedValues[name] = value;
            return this;
        }

        public MixedParams Build() => new MixedParams(new Dictionary<string, string>(namedValues));
    }
}
