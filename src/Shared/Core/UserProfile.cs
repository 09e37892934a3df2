/*
 * Holds a player's public profile: id, username, optional Facebook identity and display flags,
 * seconds since last activity and days since joining. Outside subclasses, instances come from the
 * static NotFromFacebook and FromFacebook factories, which all feed one private constructor. The
 * factories without an activity argument pass long.MaxValue, so those profiles read as offline.
 * Username-derived properties add or strip a leading "@", so either stored form gives the same
 * output. SetDaysSinceJoin is the only mutator, and it returns the same instance so it can be
 * chained.
 */
using System;
using Garvotor.Fenix.Shared.Core.Service;
using Functional.Maybe;

namespace Garvotor.Fenix.Shared.Core
{
    public class UserProfile
    {
        /// <summary>
        /// Online window in minutes. IsOnline multiplies it by 60, so 15 gives 900 seconds.
        /// </summary>
        private const int MaxMinutesToConsiderOnline = 15;
        private const int DefaultDaysSinceJoin = 0;

        public readonly long Id;
        private readonly string username;
        private int daysSinceJoin;
        public readonly string FacebookName;
        public readonly string FacebookId;
        public readonly bool ShowFacebookPicture;
        public readonly bool ShowFacebookName;
        public readonly long SecondsSinceLastActivity;

        protected UserProfile() {}

        /// <summary>
        /// The defaults describe a non-Facebook profile: an empty FacebookId makes IsFromFacebook
        /// false, and long.MaxValue activity means offline.
        /// </summary>
        private UserProfile(long id, string username, long secondsSinceLastActivity = long.MaxValue, string facebookId = "",
            string facebookName = null, bool showfacebookPicture = false, bool showfacebookName = false)
        {
            this.Id = id;
            this.username = username;
            this.FacebookName = facebookName;
            this.FacebookId = facebookId;
            this.ShowFacebookPicture = showfacebookPicture;
            this.ShowFacebookName = showfacebookName;
            // Turns zero or negative activity values into long.MaxValue, so unknown activity never
            // counts as online.
            this.SecondsSinceLastActivity = GetSecondsSinceLastActivity(secondsSinceLastActivity);
            this.daysSinceJoin = DefaultDaysSinceJoin;
        }

        public bool IsFromFacebook
        {
            // Only an exactly empty FacebookId means not from Facebook, so a null FacebookId
            // counts as from Facebook.
            get { return FacebookId != string.Empty; }
        }


        public string Username
        {
            // Adds "@" only when it is missing, so "bob" and "@bob" both give "@bob". A null
            // username throws here.
            get { return (username.StartsWith("@") ? string.Empty : "@") + username; }
        }

        public string CleanUsername
        {
            // Strips a single leading "@": "@bob" gives "bob", and "@@bob" gives "@bob".
            get { return username.StartsWith("@") ? username.Substring(1) : username; }
        }

        public string DisplayName
        {
            get
            {
                string value = Username;
                // The Facebook name replaces the @-prefixed username only when the flag is set and
                // the name is not null. An empty name still replaces it.
                if (ShowFacebookName)
                    value = FacebookName ?? value;

                return value;
            }
        }

        public int DaysSinceJoin
        {
            // Returns either the constructor's default of 0 or the last value given to
            // SetDaysSinceJoin.
            get { return daysSinceJoin.ToMaybe().OrElse(DefaultDaysSinceJoin); }
        }

        public static UserProfile NotFromFacebook(long id, string displayName)
        {
            return new UserProfile(id, displayName);
        }

        public static UserProfile NotFromFacebook(long id, string displayName, long secondsSinceLastActivity)
        {
            return new UserProfile(id, displayName, secondsSinceLastActivity);
        }

        public static UserProfile FromFacebook(long id, string username, string facebookId, string facebookName,
            bool showfacebookPicture, bool showFacebookName)
        {
            return new UserProfile(id, username, long.MaxValue, facebookId, facebookName, showfacebookPicture,
                showFacebookName);
        }

        public static UserProfile FromFacebook(long id, string username, long secondsSinceLastActivity,
            string facebookId, string facebookName, bool showfacebookPicture, bool showFacebookName)
        {
            return new UserProfile(id, username, secondsSinceLastActivity, facebookId, facebookName, showfacebookPicture,
                showFacebookName);
        }

        private long GetSecondsSinceLastActivity(long secondsSinceLastActivity)
        {
            // Example: 0 and -5 both become long.MaxValue, while 120 stays 120.
            return secondsSinceLastActivity <= 0 ? long.MaxValue : secondsSinceLastActivity;
        }

        /// <summary>
        /// Mutates this instance and returns it, for chaining after a factory, e.g.
        /// NotFromFacebook(1, "bob").SetDaysSinceJoin(3).
        /// </summary>
        public UserProfile SetDaysSinceJoin(int daysSinceJoin)
        {
            this.daysSinceJoin = daysSinceJoin.ToMaybe().OrElse(DefaultDaysSinceJoin);
            return this;
        }

        public bool IsOnline()
        {
            // The comparison is strict: 899 seconds is online and 900 is not. The long.MaxValue
            // used for unknown activity always fails it.
            return SecondsSinceLastActivity < MaxMinutesToConsiderOnline * 60;
        }
    }
}
