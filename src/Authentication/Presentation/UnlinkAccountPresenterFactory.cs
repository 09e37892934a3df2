/*
 * Builds an UnlinkAccountPresenter for a given widget view. It reuses the unlink action, player
 * details and loader it was given, and makes a new UnLinkedAccountModal from the stored translator
 * and modal widget on every Create call. Presenters from one factory therefore share those
 * services but not a modal wrapper.
 */
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.Authentication.Core.Actions;
using Garvotor.Fenix.Authentication.UnityDelivery.Modals;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Shared.UnityDelivery.Modals;
using Garvotor.Translation;

namespace Garvotor.Fenix.Authentication.Presentation
{
    public class UnlinkAccountPresenterFactory
    {
        private readonly ModalWidget modal;
        private readonly UnlinkSocialAccount unlinkSocialAccount;
        private readonly PlayerDetails playerDetails;
        private readonly Translator translator;
        private readonly LoaderView loader;

        protected UnlinkAccountPresenterFactory()
        {
        }

        public UnlinkAccountPresenterFactory(ModalWidget modal,
            UnlinkSocialAccount unlinkSocialAccount,
            PlayerDetails playerDetails,
            Translator translator,
            LoaderView loader)
        {
            this.modal = modal;
            this.unlinkSocialAccount = unlinkSocialAccount;
            this.playerDetails = playerDetails;
            this.translator = translator;
            this.loader = loader;
        }

        /// <summary>
        /// Passing the same view twice attaches two presenters to its unlink event, since each one
        /// attaches in its constructor.
        /// </summary>
        public virtual UnlinkAccountPresenter Create(UnlinkAccountWidgetView view)
        {
            return new UnlinkAccountPresenter(view,
                unlinkSocialAccount,
                playerDetails,
                new UnLinkedAccountModal(translator, modal),
                loader);
        }
    }
}
