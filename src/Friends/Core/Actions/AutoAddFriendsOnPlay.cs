/*
 * When a game reaches round two, adds the opponent as a friend. It skips this when the player
 * already has 50 or more friends or when the opponent is already on the list.
 */
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.Friends.Core.Domain;


namespace Garvotor.Fenix.Friends.Core.Actions
{
    public class AutoAddFriendsOnPlay
    {
        private const int MaxFriendsToActivateAutoadd = 50;
        private readonly FriendService friendService;


        protected AutoAddFriendsOnPlay() {}

        public AutoAddFriendsOnPlay(FriendService friendService)
        {
            this.friendService = friendService;
        }


        /// <summary>
        /// On any other round it emits one Unit at once and does not load the friend list.
        /// </summary>
        public virtual IObservable<UniRx.Unit> Execute(GameState gameState)
        {
            if (!GameIsAtRoundTwo(gameState))
            {
                return UniRx.Observable.ReturnUnit();
            }

            var opponentId = gameState.OpponentDetails.Profile.Id;
            // The friend list is fetched first. When one of the checks skips the add, a single
            // Unit stands in for the result, so the caller always gets a completion value.
            return UniRx.Observable.SelectMany(friendService.Get(), friendList =>
            {
                if (UserHasManyFriends(friendList) || UserIsFriendOf(friendList, opponentId))
                {
                    return UniRx.Observable.ReturnUnit();
                }

                return friendService.Add(opponentId);
            });
        }

        private bool UserIsFriendOf(System.Collections.Generic.List<Shared.Core.UserProfile> friendList, long opponentId)
        {
            // Compares by profile Id only.
            return System.Linq.Enumerable.Contains(System.Linq.Enumerable.Select(friendList, x => x.Id), opponentId);
        }

        private static bool UserHasManyFriends(System.Collections.Generic.List<Shared.Core.UserProfile> friendList)
        {
            return friendList.Count >= MaxFriendsToActivateAutoadd;
        }

        private static bool GameIsAtRoundTwo(GameState gameState)
        {
            return gameState.Round.Equals(2);
        }
    }
}
