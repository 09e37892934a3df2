/*
 * Shows the alerts and confirmations used during email sign-in and password recovery through one
 * ModalWidget. The error title and ok text are translated once in the constructor and reused, and
 * every other text is translated on each call. Alerts that only inform pass DoNothing, while the
 * registration and password-reset dialogs take the caller's action.
 */
using System;
using Garvotor.Fenix.Shared.UnityDelivery.Modals;
using Garvotor.Translation;

namespace Garvotor.Fenix.Authentication.UnityDelivery.Modals
{
    public class RegistrationModal
    {
        private readonly ModalWidget popUp;
        
        private readonly Translator translator;

        /// <summary>
        /// Both fields hold translated text, not keys, computed once in the constructor.
        /// </summary>
        private readonly string errorTitleKey;
        private readonly string errorOkButtonKey;

        protected RegistrationModal()
        {
        }

        public RegistrationModal(ModalWidget popUp, Translator translator)
        {
            this.popUp = popUp;
            this.translator = translator;
            errorTitleKey = Translate("TID_error");
            errorOkButtonKey = Translate("TID_ok");
        }

        public virtual void ShowUnexpectedAuthenticationErrorAlert()
        {
            popUp.ShowAlert(errorTitleKey, Translate("TID_unknown_error"), errorOkButtonKey, DoNothing);
        }

        public virtual void ShowInvalidEmailFormatAlert()
        {
            popUp.ShowAlert(errorTitleKey, Translate("TID_email_typo_title"), errorOkButtonKey, DoNothing);
        }
        
        public virtual void ShowInvalidPasswordAlert()
        {
            popUp.ShowAlert(errorTitleKey, Translate("TID_error_invalid_password"), errorOkButtonKey, DoNothing);
        }

        public virtual void ShowRegisterNewUserConfirmation(Action OnOk)
        {
            // OnOk runs only for the create button; cancel runs DoNothing.
            popUp.ShowConfirmation(Translate("TID_create_new_account"), Translate("TID_dialog_new_account"), Translate("TID_create"), Translate("TID_cancel"), OnOk, DoNothing);
        }

        public virtual void Hide()
        {
            popUp.Hide();
        }

        public virtual void ShowResetPasswordWasSent(Action OnOk)
        {
            // Reuses the ok text held in errorOkButtonKey but takes its own title, not the error
            // title.
            popUp.ShowAlert(Translate("TID_password_sent"), Translate("TID_recover_password_success"), errorOkButtonKey, OnOk);
        }

        private static void DoNothing()
        {
        }
        
        private string Translate(string key)
        {
            return translator.Translate(key);
        }

        public virtual void ShowInvalidResetPassword(Action OnOk)
        {
            popUp.ShowAlert(errorTitleKey, Translate("TID_password_reseted_recently"), errorOkButtonKey, OnOk);
        }
    }
}
