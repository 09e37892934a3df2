/*
 * Delays a user search: it waits the given time and then runs the filter action with the filter
 * text.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UserProfile = Garvotor.Fenix.Shared.Core.UserProfile;

namespace Garvotor.Fenix.Friends.Core.Domain
{
    public class FilterDelayerService
    {
        public virtual IObservable<List<UserProfile>> Delay(Func<string, IObservable<List<UserProfile>>> filterAction, string filter, TimeSpan searchDelay)
        {
            // Timer emits once after searchDelay. Disposing the subscription before that means
            // filterAction is never called.
            return Observable
                .Timer(searchDelay)
                .SelectMany(_ => filterAction(filter));
        }
    }
}
