/*
 * Mirrors the link widget for unlinking. Awake raises OnUnlink on each press of the Facebook
 * unlink button, and Show and Hide toggle the game object. What unlinking actually does is left to
 * the event's subscribers.
 */
using System;
using Garvotor.Fenix.Authentication.Presentation;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Authentication.UnityDelivery.Views
{
    public class UnityUnlinkAccountWidgetView : MonoBehaviour, UnlinkAccountWidgetView
    {
        [SerializeField] private Button facebookUnlinkButton;
        
        public event Action OnUnlink;

        private void Awake()
        {
            facebookUnlinkButton.onClick.AddListener(() => { OnUnlink(); });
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
