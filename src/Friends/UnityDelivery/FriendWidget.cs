/*
 * Shows one user's avatar, display name and username as a row of a recycler view, and exposes the
 * row's play button click as an event. Bind removes every listener on the play button, so handlers
 * added through OnPlay must be attached after each Bind call.
 */
using System;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.UnityDelivery.Widgets;
using Garvotor.Fenix.Shared.UnityDelivery.Widgets.Scroll;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Friends.UnityDelivery
{
    public class FriendWidget : MonoBehaviour, RecyclerViewItemFenix
    {
        [SerializeField] private UserAvatar friendAvatar;
        [SerializeField] private TextMeshProUGUI displayName;
        [SerializeField] private TextMeshProUGUI username;
        [SerializeField] private Button playButton;
        public int Index { get; private set; }
        public RectTransform RectTransform { get; private set; }

        public event Action OnPlay
        {
            add => playButton.onClick.AddListener(() => value());
            remove => playButton.onClick.RemoveListener(() => value());
        }

        public void Initialize()
        {
            // RectTransform stays null until Initialize has run.
            RectTransform = GetComponent<RectTransform>();
        }

        public virtual void Bind(UserProfile profile)
        {
            Bind(profile, 0);
        }

        public virtual void Bind(UserProfile profile, int index)
        {
            playButton.onClick.RemoveAllListeners();
            Index = index;
            friendAvatar.Show(profile, true);
            displayName.text = profile.DisplayName;
            username.text = profile.Username;
            // The username line is hidden when it would only repeat the display name.
            username.gameObject.SetActive(profile.DisplayName != profile.Username);
        }
    }
}
