/*
 * Deserializes the friends JSON and converts each entry to a UserProfile, choosing the Facebook or
 * the plain factory per entry.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.Shared.Core;
using Newtonsoft.Json;

namespace Garvotor.Fenix.Friends.Infrastructure.Response
{
    public class FriendsResponse
    {
        [JsonProperty("list", NullValueHandling = NullValueHandling.Ignore)]
        public List<FriendResponse> Friends;

        public static FriendsResponse Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<FriendsResponse>(json);
        }

        public IEnumerable<UserProfile> ToUserProfiles()
        {
            // A missing or null list yields an empty result; otherwise the mapping is lazy, so
            // callers materialize it with ToList. An entry with a non-null FacebookId becomes a
            // Facebook profile carrying its name and visibility flags.
            return Friends == null
                ? new List<UserProfile>()
                : Friends.Select(friend =>
                    friend.FacebookId == null
                        ? UserProfile.NotFromFacebook(friend.Id, friend.Username, friend.SecondsSinceLastActivity)
                        : UserProfile.FromFacebook(
                            friend.Id,
                            friend.Username,
                            friend.SecondsSinceLastActivity,
                            friend.FacebookId,
                            friend.FacebookName,
                            friend.FacebookShowPicture,
                            friend.FacebookShowName
                        ));
        }
    }
}
