/*
 * Exposes a Facebook link button as a LinkAccountWidgetView. Awake turns each press into the
 * OnLink event, and Show and Hide only toggle the game object, so whoever holds the view decides
 * when it is visible.
 */
using System;
using Garvotor.Fenix.Authentication.Presentation;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Authentication.UnityDelivery.Views
{
    public class UnityLinkAccountWidget : MonoBehaviour, LinkAccountWidgetView
    {
        [SerializeField] private Button fbButton;

        public event Action OnLink;

        private void Awake()
        {
            fbButton.onClick.AddListener(() => { OnLink(); });
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }
    }
}
