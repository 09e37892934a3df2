/*
 * JSON shape of one level, carrying the points it takes to complete, which is turned into a domain
 * Level.
 */
using Garvotor.Fenix.Progress.Core.Domain;
using Newtonsoft.Json;

namespace Garvotor.Fenix.Progress.Infrastructure
{
    public class LevelResponse
    {
        [JsonProperty("points")] public int pointsToComplete;

        public Level ToLevel()
        {
            return new Level(pointsToComplete);
        }
    }
}
