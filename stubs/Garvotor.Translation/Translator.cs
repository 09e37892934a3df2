// Stand-in for Garvotor.Translation (text translation): only the members this game calls.
using System;
using System.Linq;

namespace Garvotor.Translation
{
    /// <summary>
    /// A plain translator: no translation tables ship, so every key stands for its own text, with
    /// the parameters appended after it.
    /// </summary>
    public class Translator
    {
        /// <summary>Raised for a key missing from the tables; with no tables every key is its own text, so it never is.</summary>
        public event Action<string> OnKeyNotFound { add { } remove { } }

        public string Translate(string key) => key;

        public string TranslateByPosition(string key, params object[] parameters)
        {
            if (parameters == null || parameters.Length == 0)
                return key;
            return key + " " + string.Join(" ", parameters.Select(p => p?.ToString()));
        }

        public string TranslateSingularOrPlural(string key, int number) => key + " " + number;
    }
}
