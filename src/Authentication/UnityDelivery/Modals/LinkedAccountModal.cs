/*
 * Shows the confirmation and error dialogs for linking a social account through the shared
 * ModalWidget. The cancel, ok and link texts are translated once in the constructor, while the
 * body texts are translated on each call, with the emails filled in by position. The cancel
 * buttons and the error alert's button run empty actions.
 */
using System;
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.Authentication.Core.Actions.Messages;
using Garvotor.Fenix.Shared.UnityDelivery.Modals;
using Garvotor.Translation;

namespace Garvotor.Fenix.Authentication.UnityDelivery.Modals
{
    public class LinkedAccountModal
    {
        private readonly Translator translator;
        private readonly ModalWidget modal;
        private const string AlreadyLinkContent = "TID_facebook_already_link_mail";
        private const string LinkContent = "TID_are_you_sure_to_link";
        private const string ErrorContent = "TID_unknown_error";
        private readonly string cancelText;
        private readonly string okText;
        private readonly string linkTitle;

        protected LinkedAccountModal()
        {
        }

        public LinkedAccountModal(Translator translator, ModalWidget modal)
        {
            this.translator = translator;
            this.modal = modal;

            cancelText = Translate("TID_cancel");
            okText = Translate("TID_ok");
            linkTitle = Translate("TID_link");
        }

        public virtual void ShowAlreadyLinkedConfirmation(SocialAccountLinkInfo linkInfo, PlayerDetails playerDetails, Action link)
        {
            // SocialAccountAlreadyLinkedToEmail.Value is read directly, so callers must pass info
            // whose email is present, as LinkAccountPresenter does in that branch. The linked
            // email fills the first position and the player's email the second.
            modal.ShowConfirmation(linkTitle,
                translator.TranslateByPosition(AlreadyLinkContent, linkInfo.SocialAccountAlreadyLinkedToEmail.Value, playerDetails.GetEmail()),
                okText,
                cancelText,
                link, 
                () => { });
        }

        public virtual void ShowLinkConfirmation(PlayerDetails playerDetails, Action link)
        {
            modal.ShowConfirmation(linkTitle, translator.TranslateByPosition(LinkContent, playerDetails.GetEmail()), okText, cancelText, link, () => { });
        }

        public virtual void OnLinkError()
        {
            modal.ShowAlert(linkTitle, Translate(ErrorContent), okText, () => {});
        }

        private string Translate(string key)
        {
            return translator.Translate(key);
        }
    }
}
