/*
 * Decodes a login failure body holding a numeric code and translates that code into a LoginError
 * value.
 */
using Garvotor.Fenix.Authentication.Core.Errors;
using Newtonsoft.Json;


namespace Garvotor.Fenix.Authentication.Core.Infrastructure.Response
{
    internal class LoginErrorResponse
    {
        [JsonProperty("code")]
        public int code;

        public static LoginErrorResponse Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<LoginErrorResponse>(json);
        }

        public LoginError GetLoginError()
        {
            // Codes 602 and 605 both map to UserHasPassword; any code not listed, including 0 when
            // the JSON has no "code" key, falls to UnhandledError.
            switch (code)
            {
                case 603:
                    return LoginError.UserHasNoPassword();

                case 602:
                case 605:
                    return LoginError.UserHasPassword();

                case 604:
                    return LoginError.InvalidPassword();

                case 301:
                    return LoginError.UserNotFound();

                default:
                    return LoginError.UnhandledError();
            }
        }
    }
}
