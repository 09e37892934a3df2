using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Shop.Presentation.Modal
{
    /// <summary>
    /// One-button purchase result popup; it starts hidden and hides itself before calling back.
    /// </summary>
    public class PurchaseModalWidget : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI title;
        [SerializeField] private TextMeshProUGUI text;
        [SerializeField] private Button okButton;
        [SerializeField] private TextMeshProUGUI okButtonText;

        private Action onClosed = () => { };

        private void Awake()
        {
            okButton.onClick.AddListener(OnOkClick);
            gameObject.SetActive(false);
        }

        public virtual void Show(string aTitle, string aText, string anOkText, Action onClose)
        {
            title.text = aTitle;
            text.text = aText;
            okButtonText.text = anOkText;
            onClosed = onClose;
            gameObject.SetActive(true);
        }

        private void OnOkClick()
        {
            gameObject.SetActive(false);
            onClosed();
        }
    }
}
