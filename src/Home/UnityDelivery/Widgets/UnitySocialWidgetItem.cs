/*
 * One friend entry in the social panel. Show stores a profile and displays its name and avatar,
 * and a button click reports the stored profile through OnClick.
 */
using System;
using Garvotor.Fenix.DevelopmentTools;
using Garvotor.Fenix.Home.Presentation;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.UnityDelivery.Widgets;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Home.UnityDelivery.Widgets
{
    public class UnitySocialWidgetItem : MonoBehaviour, SocialWidgetItem
    {
        /// <summary>
        /// Starts with an empty handler, so the click listener can invoke it even when nothing else
        /// has subscribed.
        /// </summary>
        public event Action<UserProfile> OnClick = profile => { };

        [SerializeField] private UserAvatar avatar;
        [CanBeNull] [SerializeField] private TextMeshProUGUI playerName;
        [SerializeField] private Button button;

        private UserProfile profile;

        private void Start()
        {
            // The lambda reads the profile field at click time, so it reports whichever profile
            // the latest Show stored.
            button.onClick.AddListener(() => { OnClick(profile); });
        }

        public void Show(UserProfile profile)
        {
            this.profile = profile;
            gameObject.SetActive(true);

            // The name label is optional; without it, only the avatar is shown.
            if (playerName != null)
            {
                playerName.text = profile.DisplayName;
            }

            avatar.Show(profile, true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
