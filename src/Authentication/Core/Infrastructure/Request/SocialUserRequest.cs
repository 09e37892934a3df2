/*
 * Body for Facebook login. email is dropped when null, and network is always "facebook". The
 * language and device payload are nested under "user" as LanguageAndDeviceInfo, giving a JSON
 * shape of email (optional), id, user with language and user_device, access_token and network.
 */
using Functional.Maybe;
using Newtonsoft.Json;

namespace Garvotor.Fenix.Authentication.Core.Infrastructure.Request {
  public class FacebookLoginRequest {
    [JsonProperty("email", NullValueHandling = NullValueHandling.Ignore)]
    public string email;
    
    [JsonProperty("id")]
    public string facebookUserId;
    
    [JsonProperty("user")]
    public LanguageAndDeviceInfo languageAndDeviceInfo;

    [JsonProperty("access_token")]
    public string facebookToken;
    
    [JsonProperty("network")]
    public readonly string network = "facebook";

    public FacebookLoginRequest(string email, string facebookUserId, string language, string facebookToken, RegisterDeviceRequest registerDeviceRequest) {
      this.email = email;
      this.facebookUserId = facebookUserId;
      // The language sits next to the device payload inside "user", not at the top level of the
      // request.
      languageAndDeviceInfo = new LanguageAndDeviceInfo {
        language = language,
        deviceInfo = registerDeviceRequest
      };
      this.facebookToken = facebookToken;
    }
  }
  
  public class LanguageAndDeviceInfo {
    [JsonProperty("language")]
    public string language;
    /// <summary>
    /// Has no NullValueHandling, so a null device payload is written as "user_device": null.
    /// </summary>
    [JsonProperty("user_device")]
    public RegisterDeviceRequest deviceInfo;

  }
}
