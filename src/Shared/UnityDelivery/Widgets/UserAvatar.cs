/*
 * Shows a user's avatar texture in a RawImage, fetched as an observable from AvatarWidget, plus an
 * optional online marker. Show and ShowUnassigned each dispose the subscription held from the
 * previous call before starting a new fetch, and disabling the object disposes it too. The marker
 * field may be left empty, which skips all marker updates.
 */
using System;
using Garvotor.Fenix.DevelopmentTools;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Utilities.Rx;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Shared.UnityDelivery.Widgets
{
    public class UserAvatar : MonoBehaviour
    {
        [SerializeField] private AvatarWidget avatarWidget;
        [SerializeField] private RawImage avatarImage;
        [CanBeNull] [SerializeField] private GameObject onlineMarker;

        private readonly Disposer subscriptions = new Disposer();

        public void Show(UserProfile profile, bool showMarkerIfOnline = true)
        {
            // Drops the earlier fetch so its texture cannot replace the one requested now.
            subscriptions.Dispose();
            IDisposable subscription = avatarWidget.GetAvatar(profile).Subscribe(texture =>
            {
                avatarImage.texture = texture;
            });

            subscriptions.Add(subscription);
            if (onlineMarker != null)
                onlineMarker.SetActive(showMarkerIfOnline && profile.IsOnline());
        }

        public void ShowUnassigned(GameMode gameMode)
        {
            subscriptions.Dispose();
            IDisposable subscription = avatarWidget.GetUnassignedAvatar(gameMode).Subscribe(texture =>
            {
                avatarImage.texture = texture;
            });

            subscriptions.Add(subscription);
            if (onlineMarker != null)
                onlineMarker.SetActive(false);
        }

        private void OnDisable()
        {
            subscriptions.Dispose();
        }
    }
}
