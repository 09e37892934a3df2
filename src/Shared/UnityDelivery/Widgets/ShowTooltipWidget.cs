/*
 * Toggles a tooltip from a button: a click shows it and starts a timer that hides it after
 * hideAfterNSeconds, and a click while it is visible hides it at once. Hiding disposes the timer
 * subscription, so a pending timer from this showing does not fire later.
 */
using System;
using Garvotor.Utilities.Rx;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Shared.UnityDelivery.Widgets
{
    public class ShowTooltipWidget : MonoBehaviour
    {
        [SerializeField] private Button button;
        [SerializeField] private GameObject tooltip;
        [SerializeField] private int hideAfterNSeconds = 3;

        private readonly Disposer disposer = new Disposer();

        private void Awake()
        {
            button.onClick.AddListener(Toggle);
        }

        private void Toggle()
        {
            if (tooltip.gameObject.activeSelf)
            {
                HideTooltip();
                return;
            }

            tooltip.SetActive(true);
            // The timer is kept in the disposer so a manual hide can cancel it.
            disposer.Add(Observable.Timer(TimeSpan.FromSeconds(hideAfterNSeconds)).Subscribe(_ => { HideTooltip(); }));
        }

        private void HideTooltip()
        {
            tooltip.SetActive(false);
            disposer.Dispose();
        }
    }
}
