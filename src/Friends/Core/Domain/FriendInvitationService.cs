/*
 * Keeps a friend invitation that arrives through FriendInvitationReceiver in the repository. It
 * accepts that invitation later, when ConfirmPendingInvitation is called.
 */
using System;
using Garvotor.Fenix.Friends.UnityDelivery;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Infrastructure;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.Friends.Core.Domain
{
    public class FriendInvitationService
    {
        private readonly FriendService friendService;
        private readonly FriendInvitationRepository friendInvitationRepository;
        private readonly Metrics metrics;
        private readonly Func<bool> isAppSharedEnabled;

        protected FriendInvitationService() {}

        public FriendInvitationService(FriendService friendService, FriendInvitationReceiver friendInvitationReceiver, FriendInvitationRepository friendInvitationRepository, Metrics metrics, FeatureChecker featureChecker)
        {
            this.friendService = friendService;
            this.friendInvitationRepository = friendInvitationRepository;
            this.metrics = metrics;
            isAppSharedEnabled = featureChecker.IsAppSharerEnable;
            // Each confirmed invitation overwrites the stored one through Save, so only the
            // repository's current value is acted on.
            friendInvitationReceiver.OnInvitationConfirm += SavePendingInvitation;
        }

        /// <summary>
        /// It emits one Unit at once when there is no stored invitation or the app-sharer feature
        /// is off. In that case the stored value is left untouched.
        /// </summary>
        public virtual IObservable<Unit> ConfirmPendingInvitation()
        {
            Maybe<long> maybePendingInvitation = GetPendingInvitation();
            if (!maybePendingInvitation.HasValue
                || !isAppSharedEnabled())
                return Observable.ReturnUnit();

            var pendingInvitation = maybePendingInvitation.Value;
            // The repository reset and the metric run only when Add emits a value. If Add fails,
            // the invitation stays stored and can be confirmed on a later call.
            return friendService.Add(pendingInvitation, true)
                .Do(_ =>
                {
                    friendInvitationRepository.Reset();
                    metrics.ConfirmFriendInvitation();
                });
        }

        private void SavePendingInvitation(long friendUserId)
        { 
            friendInvitationRepository.Save(friendUserId);
        }

        private Maybe<long> GetPendingInvitation()
        {
            return friendInvitationRepository.GetPendingInvitation();
        }
    }
}
