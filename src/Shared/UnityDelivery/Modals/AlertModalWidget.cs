/*
 * Simple alert view that starts hidden, fills its title, text and button label on Show, and on OK
 * hides itself before running the stored action.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Shared.UnityDelivery.Modals
{
    public class AlertModalWidget : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI title;
        [SerializeField] private TextMeshProUGUI text;
        [SerializeField] private Button okButton;
        [SerializeField] private TextMeshProUGUI okButtonText;
        
        private Action okAction;

        private void Awake()
        {
            Hide();
            okButton.onClick.AddListener(OnOkClick);
        }

        public void Show(String aTitle, String anExplanation, String anOkText, Action anOkAction)
        {
            title.text = aTitle;
            text.text = anExplanation;
            okButtonText.text = anOkText;

            okAction = anOkAction;
            gameObject.SetActive(true);
        }
        
        /// <summary>
        /// Only swaps the action; the texts keep whatever the previous Show or the prefab set.
        /// </summary>
        public void Show(Action anOkAction)
        {
            okAction = anOkAction;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void OnOkClick()
        {
            // Hiding first lets the action open this alert again without it being closed right
            // afterwards.
            Hide();
            okAction.Invoke();
        }
    }
}
