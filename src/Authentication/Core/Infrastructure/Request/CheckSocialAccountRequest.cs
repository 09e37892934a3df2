/*
 * Body for the check-social-account call: the social id, network and access token are set once in
 * the constructor and serialize as id, network and access_token.
 */
using Newtonsoft.Json;

namespace Garvotor.Fenix.Authentication.Core.Infrastructure.Request {
  public class CheckSocialAccountRequest {
    public CheckSocialAccountRequest(string socialId, string network, string accessToken) {
      SocialId = socialId;
      Network = network;
      AccessToken = accessToken;
    }
    [JsonProperty("id")]
    public string SocialId { get; private set; }

    [JsonProperty("network")]
    public string Network { get; private set; }

    [JsonProperty("access_token")]
    public string AccessToken { get; private set; }
  }
  
}
