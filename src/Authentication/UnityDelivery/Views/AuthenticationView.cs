/*
 * Drives the email login screen, which switches between an email page, a password page and a
 * password-recovery page and reports button presses as events. Awake wires every button to its
 * event and then hides the view, so nothing is visible until a Show method is called. Each Show
 * method sets the OK, back and recover buttons and the three pages together, then activates the
 * whole object. Subscribers decide what happens next; the view keeps no state beyond its input
 * fields and which page is active.
 */
using System;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Authentication.UnityDelivery.Views
{
    public class AuthenticationView : MonoBehaviour, BackAble
    {
        [SerializeField] private TMP_InputField email;
        [SerializeField] private TMP_InputField password;
        [SerializeField] private Button okButton;

        [SerializeField] private GameObject enterEmailPage;
        [SerializeField] private GameObject enterPasswordPage;
        [SerializeField] private GameObject recoverPasswordPage;

        [SerializeField] private Button backButton;
        [SerializeField] private Button recoverPasswordTextButton;
        [SerializeField] private Button recoverPasswordButton;
        [SerializeField] private Button facebookLogInButton;

        public event Action<string, string> OnLogin;
        public event Action OnCancelLogin;
        public event Action OnGoBackToEmailInput;

        public event Action<string> OnRecoverPassword;

        public event Action OnLogInWithFacebook;

        private void Awake()
        {
            if (ClientEnviroment.IsDev())
            {
                email.text = "dev-user@company.example";
            }

            // Both fields are trimmed before the event is raised, so leading or trailing spaces
            // typed by the player never reach the login handler.
            okButton.onClick.AddListener(() =>
            {
                var currentEmail = email.text.Trim();
                var currentPassword = password.text.Trim();
                OnLogin(currentEmail, currentPassword);
            });

            // The back button's meaning depends on the visible page: on the email page it cancels
            // the whole login, and on the password or recovery page it returns to email input.
            backButton.onClick.AddListener(() =>
            {
                if (enterEmailPage.active)
                {
                    OnCancelLogin();
                    return;
                }

                OnGoBackToEmailInput();
            });

            // Recovery receives the email field exactly as typed, without the trimming applied on
            // login.
            recoverPasswordButton.onClick.AddListener(() => { OnRecoverPassword(email.text); });
            recoverPasswordTextButton.onClick.AddListener(() => { OnRecoverPassword(email.text); });
            facebookLogInButton.onClick.AddListener(() => { OnLogInWithFacebook(); });
            // Hiding runs after all listeners are attached, so the view starts inactive but
            // already wired.
            Hide();
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        public virtual void ShowEmailInput()
        {
            okButton.gameObject.SetActive(true);

            backButton.gameObject.SetActive(true);

            enterEmailPage.SetActive(true);
            enterPasswordPage.SetActive(false);
            recoverPasswordPage.SetActive(false);
            recoverPasswordButton.gameObject.SetActive(false);

            gameObject.SetActive(true);

            // Clearing the password means that returning to email input never keeps a previously
            // typed password.
            password.text = string.Empty;
        }

        public virtual void ShowPasswordInput()
        {
            okButton.gameObject.SetActive(true);

            backButton.gameObject.SetActive(true);

            enterEmailPage.SetActive(false);
            enterPasswordPage.SetActive(true);

            gameObject.SetActive(true);
            recoverPasswordPage.SetActive(false);
            recoverPasswordButton.gameObject.SetActive(false);
            password.text = string.Empty;
        }

        public virtual void ShowRecoverPassword()
        {
            // The recovery page has its own submit button, so the shared OK button is hidden here,
            // and the password field is left as it is.
            okButton.gameObject.SetActive(false);

            backButton.gameObject.SetActive(true);

            enterEmailPage.SetActive(false);
            enterPasswordPage.SetActive(false);
            recoverPasswordPage.SetActive(true);
            recoverPasswordButton.gameObject.SetActive(true);

            gameObject.SetActive(true);
        }

        public void OnBack()
        {
            // Going through the back button makes a system back request take the same
            // page-dependent branch as a tap.
            backButton.SimulateClick();
        }
    }
}
