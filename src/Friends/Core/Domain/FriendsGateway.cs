/*
 * Friend server calls: list friends, search users by a starting string, and add a friend, with
 * circular set to false unless given.
 */
using System.Collections.Generic;
using Garvotor.Fenix.Shared.Core;
using UniRx;

namespace Garvotor.Fenix.Friends.Core.Domain
{
	public interface FriendsGateway
	{
		IObservable<List<UserProfile>> RetrieveFriends();
		IObservable<List<UserProfile>> SearchUsers(string searchForFriendsStartingWith);
		IObservable<Unit>  AddFriend(long userId, bool circular = false);
    }
}
