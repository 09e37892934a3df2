/*
 * Decides whether to show the rating prompt: nothing happens while the feature flag is off, and
 * otherwise the prompt appears once the player's day count reaches a threshold read from feature
 * config.
 */
using System;
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Service;
using Functional.Maybe;

namespace Garvotor.Fenix.AppRater
{
    public class FenixAppRater
    {
        private readonly GarvotorAppRater appRater;
        private readonly PlayerDetails playerDetails;
        private readonly FeatureChecker featureChecker;
        private readonly Func<int> showAppRaterSinceDay;

        public FenixAppRater(GarvotorAppRater appRater, PlayerDetails playerDetails, FeatureChecker featureChecker, FeatureConfigService featureConfigService)
        {
            this.appRater = appRater;
            this.playerDetails = playerDetails;
            this.featureChecker = featureChecker;
            // The threshold is re-read and parsed with int.Parse on every AttemptToShow call, so a
            // non-numeric config value throws FormatException there.
            showAppRaterSinceDay = () => int.Parse(featureConfigService.GetConfig("app_rater_since_day"));
        }

        public FenixAppRater()
        {
        }

        public virtual void AttemptToShow()
        {
            if (!featureChecker.IsAppRaterEnable())
            {
                return;
            }

            if (GetDaysPlaying() >= showAppRaterSinceDay())
            {
                appRater.Show();
            }
        }

        /// <summary>
        /// Counts the join day as day one: DaysSinceJoin 2 gives 3, and a missing profile gives 1;
        /// with a threshold of 3 the first case shows the prompt.
        /// </summary>
        private int GetDaysPlaying()
        {
            var profile = playerDetails.GetProfile();
            var daysPlaying = profile.Select(x => x.DaysSinceJoin).OrElse(0);
            return daysPlaying + 1;
        }
    }
}
