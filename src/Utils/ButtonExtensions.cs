/*
 * Invokes a button's click handlers as though the user had pressed it, but only when a real press
 * could occur.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Utils
{
    public static class ButtonExtensions
    {
        public static void SimulateClick(this Button button)
        {
            // Null, inactive in the hierarchy, disabled or non-interactable buttons are ignored
            // silently.
            if (button != null && button.gameObject.activeInHierarchy && button.enabled && button.interactable)
            {
                button.onClick.Invoke();
            }
        }
    }
}
