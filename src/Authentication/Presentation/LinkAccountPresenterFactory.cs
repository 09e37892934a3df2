/*
 * Builds one LinkAccountPresenter per widget view from dependencies shared by all of them. Create
 * makes a fresh LinkedAccountModal from the stored translator and modal widget each time, so every
 * presenter gets its own modal wrapper, whose title and button texts are translated when it is
 * built. The actions, player details and loader passed to each presenter are the same instances.
 */
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.Authentication.Core.Actions;
using Garvotor.Fenix.Authentication.UnityDelivery.Modals;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Shared.UnityDelivery.Modals;
using Garvotor.Translation;

namespace Garvotor.Fenix.Authentication.Presentation
{
    public class LinkAccountPresenterFactory
    {
        private readonly ModalWidget modal;
        private readonly CheckSocialAccount checkSocialAccount;
        private readonly LinkSocialAccount linkSocialAccount;
        private readonly PlayerDetails playerDetails;
        private readonly LoaderView loader;
        private readonly LoginWithFacebook loginWithFacebook;
        private readonly Translator translator;

        protected LinkAccountPresenterFactory()
        {
        }
        
        public LinkAccountPresenterFactory(ModalWidget modal, 
            CheckSocialAccount checkSocialAccount, 
            LinkSocialAccount linkSocialAccount,
            PlayerDetails playerDetails, 
            LoginWithFacebook loginWithFacebook,
            Translator translator,
            LoaderView loader)
        {
            this.modal = modal;
            this.checkSocialAccount = checkSocialAccount;
            this.linkSocialAccount = linkSocialAccount;
            this.playerDetails = playerDetails;
            this.loginWithFacebook = loginWithFacebook;
            this.translator = translator;
            this.loader = loader;
        }

        /// <summary>
        /// Create is virtual and can be overridden. The view is passed through unchanged, and the
        /// new presenter attaches to its link event in its own constructor, so passing one view
        /// twice attaches two presenters.
        /// </summary>
        public virtual LinkAccountPresenter Create(LinkAccountWidgetView view)
        {
            return new LinkAccountPresenter(view,
                checkSocialAccount,
                linkSocialAccount,
                playerDetails,
                loginWithFacebook,
                new LinkedAccountModal(translator, modal),
                loader);
        }
    }
}
