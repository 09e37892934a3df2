/*
 * Runs the widget that lets a player with a social account unlink it. Present shows the widget
 * only for social players. The view's unlink event opens a confirmation, and confirming runs the
 * unlink action behind the loader. The outcome either raises OnUnlinkSuccess or shows an error
 * alert, and the requests are collected in a Disposer that Hide releases.
 */
using System;
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.Authentication.Core.Actions;
using Garvotor.Fenix.Authentication.UnityDelivery.Modals;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Utilities.Rx;
using UniRx;
using LoaderPresenter = Garvotor.Fenix.Loader.Presentation.Loader;

namespace Garvotor.Fenix.Authentication.Presentation
{
    public class UnlinkAccountPresenter
    {
        private readonly UnlinkAccountWidgetView view;
        private readonly UnlinkSocialAccount unlinkSocialAccount;
        private readonly PlayerDetails playerDetails;
        private readonly LoaderView loader;
        private readonly Disposer subscriptions;
        private readonly UnLinkedAccountModal unLinkedAccountModal;

        protected UnlinkAccountPresenter()
        {
        }

        public UnlinkAccountPresenter(UnlinkAccountWidgetView view,
            UnlinkSocialAccount unlinkSocialAccount,
            PlayerDetails playerDetails,
            UnLinkedAccountModal unLinkedAccountModal,
            LoaderView loader)
        {
            this.view = view;
            this.unlinkSocialAccount = unlinkSocialAccount;
            this.playerDetails = playerDetails;
            this.unLinkedAccountModal = unLinkedAccountModal;
            this.loader = loader;
            // Attached once at construction; Hide hides the view but leaves this handler in place.
            this.view.OnUnlink += OnUnlinkAttempt;
            subscriptions = new Disposer();
        }
        public event Action OnUnlinkSuccess;

        public virtual void Present()
        {
            if (playerDetails.IsSocial())
            {
                view.Show();
            }
            else
            {
                view.Hide();
            }
        }

        public void OnUnlinkAttempt()
        {
            // Unlink is passed as the confirm action, so no request is made unless the player
            // confirms.
            unLinkedAccountModal.ShowUnlinkConfirmation(Unlink);
        }

        private void Unlink()
        {
            var disposable = LoaderPresenter
                .ShowLoading(unlinkSocialAccount.Execute(), loader)
                .Subscribe(_ => { OnUnlink(); }, OnUnlinkError);

            subscriptions.Add(disposable);
        }

        private void OnUnlinkError(Exception obj)
        {
            unLinkedAccountModal.ShowUnlinkError();
        }

        private void OnUnlink()
        {
            // Invoked without a null check, so a handler must be attached before an unlink
            // completes, or a NullReferenceException is thrown.
            OnUnlinkSuccess();
        }

        public virtual void Hide()
        {
            view.Hide();
            subscriptions.Dispose();
        }
    }
}
