// Stand-in for Garvotor.Analytics (event tagging to analytics services): only the members this game calls.
using System.Collections.Generic;
using System.Linq;
using Garvotor.Analytics.Data;
using Garvotor.Analytics.TagRules;

namespace Garvotor.Analytics
{
    /// <summary>One analytics service.</summary>
    public interface ITagger
    {
        void TagEvent(string userId, string eventName, Properties userProperties, Properties properties);

        void TagRevenueEvent(string userId, RevenueProperties revenue);
    }

    /// <summary>Hands every event to each tagger the rule set lets it reach.</summary>
    public class EventTagger
    {
        private readonly ITagger[] taggers;
        private readonly Properties userProperties = new Properties();
        private string userId;

        private EventTagger(ITagger[] taggers)
        {
            this.taggers = taggers;
        }

        public RuleSet Rules { get; set; }

        public static EventTagger With(params ITagger[] taggers) => new EventTagger(taggers);

        public void SetUserId(string id)
        {
            userId = id;
        }

        public void SetUserProperty(string name, object value)
        {
            userProperties[name] = value;
        }

        public void SetUserProperties(Properties properties)
        {
            foreach (var property in properties)
                userProperties[property.Key] = property.Value;
        }

        public void TagEvent(string eventName, Properties properties = null)
        {
            foreach (var tagger in Allowed(eventName))
                tagger.TagEvent(userId, eventName, userProperties, properties ?? new Properties());
        }

        public void TagRevenueEvent(RevenueProperties revenue)
        {
            foreach (var tagger in taggers)
                tagger.TagRevenueEvent(userId, revenue);
        }

        private IEnumerable<ITagger> Allowed(string eventName) =>
            taggers.Where(tagger => Rules == null || Rules.Accepts(eventName, tagger));
    }
}

namespace Garvotor.Analytics.Data
{
    public class Properties : Dictionary<string, object>
    {
        public Properties()
        {
        }

        public Properties(IDictionary<string, object> properties) : base(properties)
        {
        }
    }

    public class RevenueProperties
    {
        private RevenueProperties(string productId, int quantity, double price)
        {
            ProductId = productId;
            Quantity = quantity;
            Price = price;
        }

        public string ProductId { get; }

        public int Quantity { get; }

        public double Price { get; }

        public static RevenueProperties With(string productId, int quantity, double price) =>
            new RevenueProperties(productId, quantity, price);
    }
}

namespace Garvotor.Analytics.TagRules
{
    public interface TagRule
    {
        bool Accepts(string eventName);
    }

    public interface RuleSet
    {
        bool Accepts(string eventName, ITagger tagger);
    }

    /// <summary>Rejects one event, letting every other through.</summary>
    public class RejectOnly : TagRule
    {
        private readonly string eventName;

        public RejectOnly(string eventName)
        {
            this.eventName = eventName;
        }

        public bool Accepts(string eventName) => eventName != this.eventName;
    }

    /// <summary>An event reaches a tagger only if every rule bound to that tagger accepts it.</summary>
    public class DefaultRuleSet : RuleSet
    {
        private readonly List<KeyValuePair<TagRule, ITagger>> rules = new List<KeyValuePair<TagRule, ITagger>>();

        public void AddRule(TagRule rule, ITagger tagger)
        {
            rules.Add(new KeyValuePair<TagRule, ITagger>(rule, tagger));
        }

        public bool Accepts(string eventName, ITagger tagger) =>
            rules.Where(rule => rule.Value == tagger).All(rule => rule.Key.Accepts(eventName));
    }
}
