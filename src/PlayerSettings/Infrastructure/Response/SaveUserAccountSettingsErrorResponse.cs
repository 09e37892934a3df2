using System;
using Garvotor.Fenix.PlayerSettings.Core.Actions.Messages;
using Newtonsoft.Json;

namespace Garvotor.Fenix.PlayerSettings.Infrastructure.Response
{
    /// <summary>
    /// The server names the error with the upper-case code of Error; any other code, or none, is
    /// UNEXPECTED_ERROR.
    /// </summary>
    public class SaveUserAccountSettingsErrorResponse
    {
        [JsonProperty("code")]
        public string code;

        public static Error Deserialize(string json)
        {
            var response = JsonConvert.DeserializeObject<SaveUserAccountSettingsErrorResponse>(json);
            Error error;
            return response != null && Enum.TryParse(response.code, out error) ? error : Error.UNEXPECTED_ERROR;
        }
    }
}
