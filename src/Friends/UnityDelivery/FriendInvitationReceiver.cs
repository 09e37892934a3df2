/*
 * Raises OnInvitationConfirm with a long id when an invitation is confirmed.
 */
using System;

namespace Garvotor.Fenix.Friends.UnityDelivery
{
	public interface FriendInvitationReceiver
	{
		event Action<long> OnInvitationConfirm;
	}
}
