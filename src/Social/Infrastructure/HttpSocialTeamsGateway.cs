/*
 * Reports a player's new level to the teams REST service as a score. LevelUp posts a JSON body to
 * baseUrl plus "user/score". The body holds the app code, the player's id, the level and a
 * location. The response is hidden by mapping it to Unit.
 */
using System;
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.Social.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using UniRx;
using Newtonsoft.Json;

namespace Garvotor.Fenix.Social.Infrastructure {
  public class HttpSocialTeamsGateway: SocialTeamsGateway {
    private readonly string baseUrl;
    private readonly HttpGateway httpGateway;
    private readonly PlayerDetails playerDetails;
    
    public HttpSocialTeamsGateway(string baseUrl, HttpGateway httpGateway, PlayerDetails playerDetails) {
      this.baseUrl = baseUrl;
      this.httpGateway = httpGateway;
      this.playerDetails = playerDetails;
    }

    public IObservable<UniRx.Unit> LevelUp(int newLevel) {
      var url = $"{baseUrl}user/score";
      // The player id is read through GetId().Value and sent as a string. The location is left at
      // its default "gx".
      var request = new HttpSocialTeamsGateway.LevelUpTeamUserRequest(SocialModuleConfiguration.AppCode, playerDetails.GetId().Value.ToString(), newLevel);
      return httpGateway.Post(url, request).AsUnitObservable();
    }

    /// <summary>
    /// Newtonsoft.Json serializes these private fields because of their JsonProperty attributes,
    /// under the names given there.
    /// </summary>
    private class LevelUpTeamUserRequest{
      [JsonProperty("appId")]
      private string appId;
      [JsonProperty("userId")]
      private string userId;
      [JsonProperty("score")]
      private int score;
      [JsonProperty("location")]
      private string location;

      public LevelUpTeamUserRequest(string appId, string userId, int score, string location = "gx") {
        this.appId = appId;
        this.userId = userId;
        this.score = score;
        this.location = location;
      }
    }
  }
}
