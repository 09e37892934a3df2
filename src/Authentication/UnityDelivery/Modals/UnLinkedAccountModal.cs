/*
 * Shows the translated confirmation and error dialogs for unlinking an account. Each public method
 * resolves its text keys through the translator at call time and passes them to the shared modal
 * widget. The confirm button runs the caller's unlink action, and every other button runs an empty
 * action.
 */
using Garvotor.Fenix.Shared.UnityDelivery.Modals;
using Garvotor.Translation;

namespace Garvotor.Fenix.Authentication.UnityDelivery.Modals
{
    public class UnLinkedAccountModal
    {
        private const string LinkTitle = "TID_unlink";
        private const string LinkContent = "TID_dialog_fb_unlink";
        private const string Cancel = "TID_cancel";
        private const string Ok = "TID_ok";
        private const string ErrorContent = "TID_unknown_error";

        private readonly Translator translator;
        private readonly ModalWidget modal;

        /// <summary>
        /// Leaves translator and modal unset, so a subclass built with this constructor must not
        /// reach the base methods, which dereference both.
        /// </summary>
        protected UnLinkedAccountModal()
        {
        }

        public UnLinkedAccountModal(Translator translator, ModalWidget modal)
        {
            this.translator = translator;
            this.modal = modal;
        }

        public virtual void ShowUnlinkConfirmation(System.Action unlink)
        {
            modal.ShowConfirmation(Translate(LinkTitle), Translate(LinkContent), Translate(Ok), Translate(Cancel),
                unlink, () => { });
        }

        public virtual void ShowUnlinkError()
        {
            modal.ShowAlert(Translate(LinkTitle), Translate(ErrorContent), Translate(Ok), () => { });
        }

        private string Translate(string key)
        {
            return translator.Translate(key);
        }
    }
}
