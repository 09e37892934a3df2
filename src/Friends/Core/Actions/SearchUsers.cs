/*
 * Searches users on the server 700 ms after Execute is subscribed. It removes the player's own
 * account from the results and returns a list, with errors passed through PublishError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.Friends.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using UniRx;

namespace Garvotor.Fenix.Friends.Core.Actions
{
    public class SearchUsers
    {
        private readonly TimeSpan searchDelay = TimeSpan.FromMilliseconds(700);
        private readonly FriendsGateway friendsGateway;
        private readonly PlayerDetails playerDetails;
        private readonly IObserver<Exception> errorPublisher;

        private readonly FilterDelayerService filterDelayer;

        protected SearchUsers() {}

        public SearchUsers(FriendsGateway friendsGateway, PlayerDetails playerDetails, IObserver<Exception> errorPublisher, FilterDelayerService filterDelayer)
        {
            this.friendsGateway = friendsGateway;
            this.playerDetails = playerDetails;
            this.errorPublisher = errorPublisher;
            this.filterDelayer = filterDelayer;
        }

        public virtual IObservable<List<UserProfile>> Execute(string filter)
        {
            var findUsersDelayed = filterDelayer.Delay(FilterUsers, filter, searchDelay);

            // The player's profile is read for each result when the results arrive, so a profile
            // must be present by then. Users are compared by username.
            var usersFilterByNameNotMine = findUsersDelayed
                .Select(users => users.Where(user => user.Username != playerDetails.GetProfile().Value.Username));

            var userProfiles = usersFilterByNameNotMine.PublishError(errorPublisher).Select(Enumerable.ToList);
            return userProfiles;
        }
        
        private IObservable<List<UserProfile>> FilterUsers(string filter)
        {
            return friendsGateway.SearchUsers(filter);
        }
    }
}
