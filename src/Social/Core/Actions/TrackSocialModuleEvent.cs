/*
 * Forwards a social module analytics event to the game's metrics. FenixTrackable is handed to the
 * event's Parse, which fills in the event name and typed properties through its setters. Execute
 * then tracks that name with the collected dictionary.
 */
using System.Collections.Generic;
using Garvotor.Fenix.Shared.Infrastructure;
using SocialModule.Core.Domain.Events;
using SocialModule.Presentation.Services;

namespace Garvotor.Fenix.Social.Core.Actions
{
    public class TrackSocialModuleEvent
    {
        private readonly Metrics metrics;

        public TrackSocialModuleEvent(Metrics metrics)
        {
            this.metrics = metrics;
        }

        public void Execute(AnalyticsEvent socialModuleEvent)
        {
            var fenixTrackable = new FenixTrackable(socialModuleEvent);

            metrics.TrackSocialModuleEvent(fenixTrackable.Name, fenixTrackable.Dict);
        }
    }

    internal class FenixTrackable : Trackable
    {
        public Dictionary<string, object> Dict { get; private set; }
        public string Name { get; private set; }

        public FenixTrackable(AnalyticsEvent analyticsEvent)
        {
            Dict = new Dictionary<string, object>();

            // Parse receives this object and calls its setters, so Name and Dict are filled by the
            // time the constructor returns. If SetEventName is never called, Name stays null.
            analyticsEvent.Parse(this);
        }

        public void SetEventName(string name)
        {
            Name = name;
        }

        public void SetString(string s, string stringProperty)
        {
            // Dictionary.Add throws ArgumentException on a duplicate key, so an event cannot set
            // the same property name twice, whatever its type.
            Dict.Add(s, stringProperty);
        }

        public void SetLong(string s, long numberProperty)
        {
            Dict.Add(s, numberProperty);
        }

        public void SetFloat(string s, float floatProperty)
        {
            Dict.Add(s, floatProperty);
        }
    }
}
