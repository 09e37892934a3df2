// Stand-in for the social module library (teams, chat, ranking, item requests): only the members this game calls.
using System.Collections.Generic;
using SocialModule.Presentation.Services;

namespace SocialModule.Core.Domain.Events
{
    /// <summary>An analytics event of the module: a name and string properties.</summary>
    public class AnalyticsEvent
    {
        private readonly string name;
        private readonly Dictionary<string, string> properties;

        public AnalyticsEvent(string name, Dictionary<string, string> properties)
        {
            this.name = name;
            this.properties = properties;
        }

        public void Parse(Trackable trackable)
        {
            trackable.SetEventName(name);
            foreach (var property in properties)
                trackable.SetString(property.Key, property.Value);
        }
    }
}
