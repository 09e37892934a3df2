/*
 * Turns a social-account check reply into an object whose only field is the email; a JSON null for
 * "email" is skipped, so Email stays null.
 */
using Newtonsoft.Json;
using UniRx;

namespace Garvotor.Fenix.Authentication.Core.Infrastructure.Response
{
    public class CheckSocialAccountResponse
    {
        [JsonProperty("email", NullValueHandling = NullValueHandling.Ignore)]
        public string Email;

        public static CheckSocialAccountResponse Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<CheckSocialAccountResponse>(json);
        }
    }
}
