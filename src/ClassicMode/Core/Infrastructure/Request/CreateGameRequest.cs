/*
 * Builds the JSON body for starting a game. Three factories set opponent_selection_type: Random
 * sends "RANDOM" with no opponent object, while Opponent and FacebookOpponent both send "FRIENDS"
 * with an OpponentRequest that names the friend by numeric id or by Facebook id. None of the
 * factories set the boolean flags on OpponentRequest, so those flags serialize as false.
 */
using Newtonsoft.Json;

namespace Garvotor.Fenix.ClassicMode.Core.Infrastructure.Request
{
    public class CreateGameRequest
    {
        [JsonProperty("opponent_selection_type")]
        public string opponentSelectionType;
        
        [JsonProperty("opponent", NullValueHandling = NullValueHandling.Ignore)]
        public OpponentRequest opponent;
        
        [JsonProperty("language")]
        public string language;

        public CreateGameRequest()
        {
        }

        /// <summary>
        /// opponent stays null, so the "opponent" key is left out of the JSON.
        /// </summary>
        public static CreateGameRequest Random(string language)
        {
            var createGameRequest = new CreateGameRequest
            {
                opponentSelectionType = "RANDOM",
                language = language
            };
            return createGameRequest;
        }

        /// <summary>
        /// Only id is set here; facebookId stays null and is dropped from the JSON.
        /// </summary>
        public static CreateGameRequest Opponent(string language, long opponentId)
        {
            var opponentRequest = new OpponentRequest
            {
                id = opponentId,
            };
            var createGameRequest = new CreateGameRequest
            {
                opponentSelectionType = "FRIENDS",
                opponent = opponentRequest,
                language = language
            };
            return createGameRequest;
        }

        /// <summary>
        /// Only facebookId is set on the opponent; the selection type is the same "FRIENDS" as for
        /// a numeric id.
        /// </summary>
        public static CreateGameRequest FacebookOpponent(string language, string facebookId)
        {
            var opponentRequest = new OpponentRequest
            {
                facebookId = facebookId,
            };
            var createGameRequest = new CreateGameRequest
            {
                opponentSelectionType = "FRIENDS",
                opponent = opponentRequest,
                language = language
            };
            return createGameRequest;
        }
    }

    /// <summary>
    /// Describes the opponent in a create-game request; each factory sets either id or facebookId,
    /// never both.
    /// </summary>
    public class OpponentRequest
    {
        [JsonProperty("fb_show_name")]
        public bool facebookShowName;
        
        [JsonProperty("fb_show_picture")]
        public bool facebookShowPicture;
        
        [JsonProperty("has_pass")]
        public bool hasPass;
        
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public long id;
        
        [JsonProperty("facebook_id", NullValueHandling = NullValueHandling.Ignore)]
        public string facebookId;
        
        [JsonProperty("is_app_user")]
        public bool isAppUser;
        
        [JsonProperty("is_favorite")]
        public bool isFavorite;
        public OpponentRequest()
        {
        }
    }
}
