/*
 * Chooses social module settings by environment. Each property is evaluated again on every read,
 * returning dev values when dev microservices are in use and production values otherwise. In dev,
 * the REST base URL can be overridden through the "social_teams_environment" player preference.
 */
using Garvotor.Fenix.Shared.Core.Factories;

namespace Garvotor.Fenix.Social.Infrastructure {
  public static class SocialModuleConfiguration {
    public static string AppCode => InfrastructureFactory.ApiEnvironments().ShouldUseDevMicroservices() ? "YOUR_APP_CODE_DEV" : "YOUR_APP_CODE";
    public static string ChatEndpointCode => InfrastructureFactory.ApiEnvironments().ShouldUseDevMicroservices() ? "test.clans.game.example" : "chat.clans.game.example";
    public static string TeamsEndpointCode => InfrastructureFactory.ApiEnvironments().ShouldUseDevMicroservices() ? "test.clans.game.example" : "api.clans.game.example";
    public static string TeamsEndPointRest => InfrastructureFactory.ApiEnvironments().ShouldUseDevMicroservices() ? UnityEngine.PlayerPrefs.GetString("social_teams_environment", "http://proxy.studio.example:4000/fenix-social-module/api/") : "http://api.social.game.example/rest/";
  }
}
