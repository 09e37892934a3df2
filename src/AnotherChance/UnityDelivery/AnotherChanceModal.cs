/*
 * Unity view for the another-chance popup. Awake prepares the display handler, relays button
 * clicks as the OnAccept and OnClose events, and starts the object hidden. Open fills in the cost
 * and the heart icon before showing the popup through the handler. Close picks the handler's close
 * mode from whether a life was lost, and the back action reuses the close button.
 */
using System;
using Garvotor.Fenix.Shared.UnityDelivery.Modals;
using Garvotor.Fenix.Utils;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.AnotherChance.UnityDelivery
{
    public class AnotherChanceModal : MonoBehaviour, BackAble
    {
        [SerializeField] private PopupDisplayHandler popupDisplayHandler = null;
        [SerializeField] private GameObject buttonSpotlight = null;
        [SerializeField] private GameObject heart = null;
        [SerializeField] private Button acceptButton = null;
        [SerializeField] private Button closeButton = null;
        [SerializeField] private TextMeshProUGUI goldCost = null;

        public event Action OnClose;
        public event Action OnAccept;

        private void Awake()
        {
            popupDisplayHandler.Setup(gameObject);
            acceptButton.onClick.AddListener(() => OnAccept());
            closeButton.onClick.AddListener(() => OnClose());
            Hide();
        }

        public virtual IObservable<UniRx.Unit> Open(int cost, bool showLife = true)
        {
            goldCost.text = cost.ToString();
            heart.SetActive(showLife);
            return popupDisplayHandler.Open();
        }

        public virtual IObservable<UniRx.Unit> Close(bool lifeLost = false)
        {
            // The presenter passes true here only when the player declined while the life icon was
            // shown.
            var closeArg = lifeLost ? "cancel" : "close";
            return popupDisplayHandler.Close(closeArg);
        }

        public bool IsShowing()
        {
            // activeInHierarchy is also false when a parent object is inactive, not only after
            // Hide.
            return gameObject.activeInHierarchy;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public Button GetContinueButton()
        {
            return acceptButton;
        }
        
        public GameObject GetContinueButtonSpotlight()
        {
            return buttonSpotlight;
        }
        
        public void OnBack()
        {
            // Back is routed through the close button via SimulateClick instead of calling OnClose
            // directly.
            closeButton.SimulateClick();
        }
    }
}
