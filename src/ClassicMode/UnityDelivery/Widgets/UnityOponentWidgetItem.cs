/*
 * One selectable opponent entry in the game-creation list. Show fills it from a UserProfile and
 * activates it, a click raises OnClick with the item itself, and Select or Deselect switch its
 * scale, frame colour and check mark. GetUserId reads the stored profile, so it needs a prior
 * Show.
 */
using System;
using UnityEngine;
using TMPro;
using Garvotor.UI;
using UnityEngine.UI;

using Garvotor.Fenix.ClassicMode.Presentation;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Utilities;
using Garvotor.Fenix.Shared.UnityDelivery.Widgets;

namespace Garvotor.Fenix.ClassicMode.UnityDelivery.Widgets
{
    public class UnityOponentWidgetItem : MonoBehaviour, OponentWidgetItem
    {
        [SerializeField] private Color selectedColor;
        [SerializeField] private Color unselectedColor;
        [SerializeField] private ImageMirror frame;
        [SerializeField] private Image onlineBadge;
        [SerializeField] private Image selectedCheck;
        [SerializeField] private UserAvatar avatar;
        [SerializeField] private TextMeshProUGUI playerName;
        [SerializeField] private Button button;
        private const float SelectedScale = 1.2f;
        private UserProfile profile;

        public event Action<OponentWidgetItem> OnClick;

        /// <summary>
        /// Start calls Deselect, so a Select made before Start has run is undone.
        /// </summary>
        void Start()
        {
            button.onClick.AddListener(OnSelected);
            Deselect();
        }

        private void OnSelected()
        {
            OnClick(this);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Show(UserProfile profile)
        {
            this.profile = profile;
            // The online badge reflects the profile only at the time of this call; nothing here
            // refreshes it later.
            onlineBadge.gameObject.SetActive(profile.IsOnline());
            gameObject.SetActive(true);
            playerName.text = profile.DisplayName;
            avatar.Show(profile, true);
        }

        public long GetUserId()
        {
            return profile.Id;
        }

        public void Select()
        {
            // Scale z stays 1, so only the button's width and height grow by 20 percent.
            button.transform.localScale = new Vector3(SelectedScale, SelectedScale, 1);
            frame.color = selectedColor;
            selectedCheck.gameObject.SetActive(true);
        }

        public void Deselect()
        {
            button.transform.localScale = new Vector3(1, 1, 1);
            frame.color = unselectedColor;
            selectedCheck.gameObject.SetActive(false);
        }
    }
}
