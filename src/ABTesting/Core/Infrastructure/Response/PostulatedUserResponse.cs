/*
 * Turns the postulation JSON into an ABTestingUser: the tag becomes a Maybe that is empty when it
 * is null or when IsEmpty() holds, and success is passed through as read.
 */
using System.ComponentModel;
using Garvotor.Fenix.ABTesting.Core.Actions.Messages;
using Garvotor.Fenix.Shared.Core;
using Functional.Maybe;
using Newtonsoft.Json;

namespace Garvotor.Fenix.ABTesting.Core.Infrastructure.Response
{
    public class PostulatedUserResponse
    {
        [JsonProperty("tag")]
        private string Tag { get; set; }

        /// <summary>
        /// With Populate handling and DefaultValue(true), a response that omits "success"
        /// deserializes with success set to true rather than false.
        /// </summary>
        [DefaultValue(true)]
        [JsonProperty("success", DefaultValueHandling = DefaultValueHandling.Populate)]
        private bool Success { get; set; }

        public static ABTestingUser Deserialize(string json)
        {
            var aux = JsonConvert.DeserializeObject<PostulatedUserResponse>(json);
            var tagMaybe = aux.Tag.ToMaybe().Where(tag => !tag.IsEmpty());
            return new ABTestingUser(tagMaybe, aux.Success);
        }
    }
}
