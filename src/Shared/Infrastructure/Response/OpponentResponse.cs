/*
 * JSON shape of an opponent, converted to and from UserProfile. From copies a profile's fields for
 * serialising. GetUserProfile turns a deserialised response back into a profile, choosing the
 * Facebook or non-Facebook variant.
 */
using Garvotor.Fenix.Shared.Core;
using Functional.Maybe;
using Newtonsoft.Json;

namespace Garvotor.Fenix.Shared.Infrastructure.Response
{
    public class OpponentResponse
    {
        [JsonProperty("id")]
        public long Id;

        [JsonProperty("username")]
        public string Username;

        [JsonProperty("facebook_name")]
        public string FacebookName;

        [JsonProperty("facebook_id")]
        public string FacebookId;

        [JsonProperty("fb_show_picture")]
        public bool ShowFacebookPicture;

        [JsonProperty("fb_show_name")]
        public bool ShowFacebookName;

        public OpponentResponse() { }

        public static OpponentResponse From(UserProfile profile)
        {
            return new OpponentResponse()
            {
                Id = profile.Id,
                Username = profile.CleanUsername,
                FacebookName =  profile.FacebookName,
                FacebookId =  profile.FacebookId,
                ShowFacebookPicture = profile.ShowFacebookPicture,
                ShowFacebookName = profile.ShowFacebookName
            };
        }

        public Maybe<UserProfile> GetUserProfile()
        {
            // An id of 0, which is also the value when the "id" field is absent, is read as no
            // opponent.
            if (Id == 0)
            {
                return Maybe<UserProfile>.Nothing;
            }
            
            // A non-null facebook_id alone selects the Facebook variant. The name and the two
            // visibility flags are passed on as received, defaults included.
            return FacebookId != null ?
                UserProfile.FromFacebook(Id, Username, FacebookId, FacebookName, ShowFacebookPicture, ShowFacebookName).ToMaybe() :
                UserProfile.NotFromFacebook(Id, Username).ToMaybe();
        }
    }
}
