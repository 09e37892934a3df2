/*
 * Terms widget that hides itself on Awake; Show stores two callbacks and activates it. OK runs the
 * accept callback and hides the widget. The terms button runs the terms callback, opens the terms
 * page and leaves the widget open.
 */
using System;
using Garvotor.Fenix.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.TermsAndConditions
{
    public class UnityTermsAndConditionsWidget : MonoBehaviour, TermsAndConditionsWidget
    {
        [SerializeField] private Button okButton;
        [SerializeField] private Button termsAndConditionsButton;
        
        private Action acceptAction;
        private Action termsAction;

        private void Awake()
        {
            Hide();
            
            okButton.onClick.AddListener(OnOkClick);
            termsAndConditionsButton.onClick.AddListener(OnTermsClick);
        }

        public virtual void Show(Action doOnAccept, Action doOnTerms)
        {
            // Each Show replaces the stored callbacks, and a click before any Show would invoke
            // null.
            acceptAction = doOnAccept;
            termsAction = doOnTerms;
            gameObject.SetActive(true);
        }
        
        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void OnOkClick()
        {
            acceptAction();
            Hide();
        }

        private void OnTermsClick()
        {
            termsAction();
            // The widget stays visible so the player can still accept after reading the terms.
            Application.OpenURL("http://company.example/terms");
        }
    }
}
