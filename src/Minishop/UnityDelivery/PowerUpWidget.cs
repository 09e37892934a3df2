/*
 * Draws one power-up button from a balance, a click callback and an enabled flag. The label shows
 * the count, and the flag sets interactability, background colour, icon material and the lock icon
 * together.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace  Garvotor.Fenix.Minishop.UnityDelivery {
    public class PowerUpWidget : MonoBehaviour {
        [SerializeField] private TextMeshProUGUI text;
        [SerializeField] private Button button;
        [SerializeField] private Image background;
        [SerializeField] private Color backgroundEnabled;
        [SerializeField] private Color backgroundDisabled;
        [SerializeField] private GameObject lockedIcon;
        [SerializeField] private Image icon;
        [SerializeField] private Material greyShadowMaterial;
        
        /// <summary>
        /// Each call replaces the earlier click listener, so showing the same widget twice makes
        /// one click run only the latest callback.
        /// </summary>
        public virtual void Show(int balance, Action onClickEvent, bool isEnabled) {
            text.text = GenerateButtonText(balance);
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => { onClickEvent(); });
            button.interactable = isEnabled;
            SetBackgroundByState(isEnabled);
        }

        private string GenerateButtonText(int itemBalance) {
            // A balance of 0 shows + and a balance of 3 shows x3.
            return itemBalance == 0 ? "+" : $"x{itemBalance}";
        }

        private void SetBackgroundByState(bool isEnabled) {
            background.color = isEnabled ? backgroundEnabled :  backgroundDisabled;
            // A null material makes the Image fall back to Unity's default UI material, undoing
            // the grey shadow set while disabled.
            icon.material = isEnabled ? null : greyShadowMaterial;
            lockedIcon.SetActive(!isEnabled);
        }
    }
}
