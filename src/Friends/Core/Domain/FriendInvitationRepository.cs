/*
 * Stores one pending friend invitation by user id; it can be read as a Maybe or reset.
 */
using Functional.Maybe;

namespace Garvotor.Fenix.Friends.Core.Domain
{
	public interface FriendInvitationRepository
	{
		void Save(long friendUserId);

		Maybe<long> GetPendingInvitation();

		void Reset();
	}
}
