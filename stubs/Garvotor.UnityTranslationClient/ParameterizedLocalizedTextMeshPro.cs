// Stand-in for Garvotor.UnityTranslationClient (translated TextMesh Pro label): only the members this game calls.
using System.Linq;
using TMPro;
using UnityEngine;

namespace Garvotor.UnityTranslationClient
{
    /// <summary>
    /// Writes a translated text into the TextMesh Pro text on its own object. Without a key set in a
    /// saved scene, the object's name stands for the key.
    /// </summary>
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class ParameterizedLocalizedTextMeshPro : MonoBehaviour
    {
        [SerializeField] private string key;

        public TextMeshProUGUI textComponent => GetComponent<TextMeshProUGUI>();

        public void RefreshByPosition(params object[] parameters)
        {
            RefreshByPositionWithKey(key ?? name, parameters);
        }

        public void RefreshByPositionWithKey(string newKey, params object[] parameters)
        {
            key = newKey;
            textComponent.text = TranslatorProvider.GetTranslator().TranslateByPosition(newKey, parameters);
        }

        public void RefreshWith(MixedParams mixedParams)
        {
            var values = mixedParams.NamedValues.Select(pair => pair.Key + "=" + pair.Value).ToArray();
            RefreshByPositionWithKey(key ?? name, values);
        }
    }
}
