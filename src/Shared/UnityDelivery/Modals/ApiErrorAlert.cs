/*
 * Shows a translated error alert for unexpected or network failures through a shared ModalWidget.
 * Pressing OK hides all presenters through the supplied action and then navigates home.
 */
using System;
using Garvotor.Fenix.Authentication.Presentation;
using Garvotor.Translation;

namespace Garvotor.Fenix.Shared.UnityDelivery.Modals
{
    public class ApiErrorAlert
    {
        private readonly ModalWidget popUp;
        private readonly string title;
        private readonly string unexpectedErrorText;
        private readonly string networkErrorText;
        private readonly string okButtonText;
        private readonly Action hideAllPresenters;
        private readonly AuthenticationNavigator authenticationNavigator;

        protected ApiErrorAlert()
        {
            //For mocking
        }
        
        /// <summary>
        /// All four texts are translated once here, so a later language change does not alter them.
        /// ShowUnexpectedError and ShowNetworkError differ only in the body text.
        /// </summary>
        public ApiErrorAlert(ModalWidget popUp, Action hideAllPresenters, Translator translator, AuthenticationNavigator authenticationNavigator)
        {
            this.popUp = popUp;
            this.hideAllPresenters = hideAllPresenters;
            this.authenticationNavigator = authenticationNavigator;
            title = translator.Translate("TID_error");
            okButtonText = translator.Translate("TID_ok");
            unexpectedErrorText = translator.Translate("TID_unknown_error");
            networkErrorText = translator.Translate("TID_network_not_available");
        }

        public virtual void ShowUnexpectedError()
        {
            popUp.ShowAlert(title, unexpectedErrorText, okButtonText, OnOk);
        }

        public virtual void ShowNetworkError()
        {
            popUp.ShowAlert(title, networkErrorText, okButtonText, OnOk);
        }

        private void OnOk()
        {
            // hideAllPresenters finishes before GoToHome is called, each time OK is pressed.
            hideAllPresenters();
            authenticationNavigator.GoToHome();
        }
    }
}
