/*
 * Persists a single pending friend invitation in PlayerPrefs: Save overwrites it,
 * GetPendingInvitation reads it back and Reset deletes it.
 */
using Garvotor.Fenix.Friends.Core.Domain;
using Functional.Maybe;
using UnityEngine;

namespace Garvotor.Fenix.Friends.Infrastructure
{
    public class UnityFriendInvitationRepository : FriendInvitationRepository
    {
        private const string FriendInvitationUserId = "friend_invitation_user_id";

        public UnityFriendInvitationRepository()
        {
        }

        public void Save(long friendUserId)
        {
            // Stored as a string because PlayerPrefs has no 64-bit integer setter.
            PlayerPrefs.SetString(FriendInvitationUserId, friendUserId.ToString());
        }

        public Maybe<long> GetPendingInvitation()
        {
            // Nothing when the key was never saved or was reset; otherwise the text is parsed back
            // to a long.
            return !PlayerPrefs.HasKey(FriendInvitationUserId)
                ? Maybe<long>.Nothing
                : PlayerPrefs.GetString(FriendInvitationUserId)
                    .ToMaybe()
                    .Select(long.Parse);
        }

        public void Reset()
        {
            PlayerPrefs.DeleteKey(FriendInvitationUserId);
        }
    }
}
