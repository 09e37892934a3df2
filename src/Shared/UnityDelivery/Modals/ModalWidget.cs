/*
 * Reusable modal that works either as a one-button alert or as a two-button confirmation. Each
 * Show call rewrites its texts and callbacks and toggles the cancel button's layout object. Clicks
 * hide the modal before running the stored callback, and the back action is routed to the cancel
 * button.
 */
using System;
using Garvotor.Fenix.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Shared.UnityDelivery.Modals
{
    public class ModalWidget : MonoBehaviour, BackAble
    {
        [SerializeField] private TextMeshProUGUI title;
        [SerializeField] private TextMeshProUGUI text;
        [SerializeField] private Button okButton;
        [SerializeField] private Button cancelButton;
        [SerializeField] private GameObject cancelButtonWithLayout;
        [SerializeField] private TextMeshProUGUI okButtonText;
        [SerializeField] private TextMeshProUGUI cancelButtonText;
        private Action okAction;
        private Action cancelAction;

        private void Awake()
        {
            Hide();
            okButton.onClick.AddListener(OnOkClick);
            cancelButton.onClick.AddListener(OnCancelClick);
        }

        public virtual void ShowAlert(String aTitle, String anExplanation, String anOkText, Action anOkAction)
        {
            title.text = aTitle;
            text.text = anExplanation;
            okButtonText.text = anOkText;
          
            okAction = anOkAction;
            // The empty cancel action clears any callback left by an earlier confirmation, so a
            // cancel click while an alert is showing only hides the modal.
            cancelAction = () => { };
            cancelButtonWithLayout.SetActive(false);
            gameObject.SetActive(true);
        }

        public virtual void ShowConfirmation(
            String aTitle,
            String anExplanation,
            String anOkText,
            String aCancelText,
            Action anOkAction,
            Action aCancelAction)
        {
            title.text = aTitle;
            text.text = anExplanation;
            okButtonText.text = anOkText;
            cancelButtonText.text = aCancelText;

            okAction = anOkAction;
            cancelAction = aCancelAction;
            cancelButtonWithLayout.SetActive(true);
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void OnCancelClick()
        {
            // Hiding before invoking lets the callback reopen the modal with a new Show; hiding
            // afterwards would close that new one.
            Hide();
            cancelAction.Invoke();
        }

        private void OnOkClick()
        {
            Hide();
            okAction.Invoke();
        }

        public void OnBack()
        {
            cancelButton.SimulateClick();
        }
    }
}
