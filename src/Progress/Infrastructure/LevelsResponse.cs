/*
 * JSON object holding the six levels of a stage under the keys "level_1" to "level_6", the same
 * keys that Stage uses internally.
 */
using Newtonsoft.Json;

namespace Garvotor.Fenix.Progress.Infrastructure
{
    public class LevelsResponse
    {
        [JsonProperty("level_1")] public LevelResponse level1;

        [JsonProperty("level_2")] public LevelResponse level2;

        [JsonProperty("level_3")] public LevelResponse level3;

        [JsonProperty("level_4")] public LevelResponse level4;

        [JsonProperty("level_5")] public LevelResponse level5;

        [JsonProperty("level_6")] public LevelResponse level6;
    }
}
