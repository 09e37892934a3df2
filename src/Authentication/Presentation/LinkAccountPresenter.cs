/*
 * Runs the widget that lets a player without a social account link one. Present records where the
 * widget is used and shows it only for non-social players. The view's link event starts a check of
 * the social account, and its result picks a confirmation dialog, a Facebook login, or the link
 * request itself. Both paths that can complete raise OnLinkSuccess, and the tracked asynchronous
 * calls sit in a Disposer that Hide disposes.
 */
using System;
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.Authentication.Core.Actions;
using Garvotor.Fenix.Authentication.Core.Actions.Messages;
using Garvotor.Fenix.Authentication.UnityDelivery.Modals;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Utilities.Rx;
using Functional.Maybe;
using UniRx;
using LoaderPresenter = Garvotor.Fenix.Loader.Presentation.Loader;

namespace Garvotor.Fenix.Authentication.Presentation
{
    public class LinkAccountPresenter
    {
        private readonly LinkAccountWidgetView view;
        private readonly CheckSocialAccount checkSocialAccount;
        private readonly LinkSocialAccount linkSocialAccount;
        private readonly PlayerDetails playerDetails;
        private readonly LoaderView loader;
        private readonly LoginWithFacebook loginWithFacebook;
        private readonly LinkedAccountModal linkedAccountModal;
        private readonly Disposer subscriptions;

        /// <summary>
        /// Set by Present or PresentFromGamesTab and sent with each link request as the place the
        /// link came from.
        /// </summary>
        private Metrics.LinkSocialAccountLocation usageLocation;

        protected LinkAccountPresenter()
        {
        }

        public LinkAccountPresenter(LinkAccountWidgetView view,
            CheckSocialAccount checkSocialAccount,
            LinkSocialAccount linkSocialAccount,
            PlayerDetails playerDetails,
            LoginWithFacebook loginWithFacebook,
            LinkedAccountModal linkedAccountModal,
            LoaderView loader)
        {
            this.view = view;
            this.checkSocialAccount = checkSocialAccount;
            this.linkSocialAccount = linkSocialAccount;
            this.playerDetails = playerDetails;
            this.loader = loader;
            this.loginWithFacebook = loginWithFacebook;
            this.linkedAccountModal = linkedAccountModal;
            // Attached here at construction; Hide does not detach it.
            this.view.OnLink += OnLinkAttempt;
            subscriptions = new Disposer();
        }

        public event Action OnLinkSuccess;

        public virtual void Present(Metrics.LinkSocialAccountLocation location)
        {
            usageLocation = location;
            if (playerDetails.IsSocial())
            {
                view.Hide();
            }
            else
            {
                view.Show();
            }
        }

        public virtual void PresentFromGamesTab()
        {
            // Only the location changes here; the widget is neither shown nor hidden.
            usageLocation = Metrics.LinkSocialAccountLocation.Dashboard;
        }

        public void OnLinkAttempt()
        {
            var disposable = LoaderPresenter
                .ShowLoading(checkSocialAccount.Execute(), loader)
                .Subscribe(ShowConfirm);

            subscriptions.Add(disposable);
        }

        private void ShowConfirm(SocialAccountLinkInfo linkInfo)
        {
            // When the social account is already tied to an email, ResolveAlreadyLinkedAccount
            // decides what happens; when no email is present, the plain link confirmation is
            // shown.
            linkInfo.SocialAccountAlreadyLinkedToEmail
                .Do(ResolveAlreadyLinkedAccount(linkInfo))
                .DoWhenAbsent(() =>
                {
                    ShowLinkConfirmation(linkInfo);
                });
        }

        private Action<string> ResolveAlreadyLinkedAccount(SocialAccountLinkInfo linkInfo)
        {
            return email =>
            {
                if (email != playerDetails.GetEmail())
                {
                    ShowAlreadyLinkedConfirmation(linkInfo);    
                }
                else
                {
                    DoLoginWithFacebook();
                }
            };
        }

        private void DoLoginWithFacebook()
        {
            // This call is not wrapped in the loader, unlike the check and link requests.
            var disposable = loginWithFacebook
                .Execute()
                .Subscribe(result =>
                {
                    if (result.Result == LoginWithFacebook.Result.Success)
                    {
                        OnLink();
                    }
                });

            subscriptions.Add(disposable);
        }

        private void ShowAlreadyLinkedConfirmation(SocialAccountLinkInfo linkInfo)
        {
            linkedAccountModal.ShowAlreadyLinkedConfirmation(linkInfo, playerDetails, () => Link(linkInfo));
        }

        private void ShowLinkConfirmation(SocialAccountLinkInfo linkInfo)
        {
            linkedAccountModal.ShowLinkConfirmation(playerDetails, () => Link(linkInfo));
        }

        private void Link(SocialAccountLinkInfo info)
        {
            var disposable = LoaderPresenter
                .ShowLoading(linkSocialAccount.Execute(info, usageLocation), loader)
                .Subscribe(_ => { OnLink(); }, OnLinkError);

            subscriptions.Add(disposable);
        }

        private void OnLinkError(Exception obj)
        {
            linkedAccountModal.OnLinkError();
        }

        private void OnLink()
        {
            // The event is invoked without a null check, so a handler must be attached before any
            // link completes, or a NullReferenceException is thrown.
            OnLinkSuccess();
        }

        public virtual void Hide()
        {
            view.Hide();
            subscriptions.Dispose();
        }
    }
}
