// Stand-in for Garvotor.Collections (immutable-style map helpers): only the members this game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Functional.Maybe;

namespace Garvotor.Collections
{
    /// <summary>A dictionary whose lookups answer Maybe instead of throwing.</summary>
    public class Map<K, V> : IEnumerable<KeyValuePair<K, V>>
    {
        private readonly Dictionary<K, V> items;

        public Map(Dictionary<K, V> items)
        {
            this.items = items;
        }

        public Maybe<V> Get(K key) => items.TryGetValue(key, out var value) ? value.ToMaybe() : Maybe<V>.Nothing;

        /// <summary>Adds the entry, replacing any value already under the key.</summary>
        public void Put(K key, V value) => items[key] = value;

        public V this[K key]
        {
            get => items[key];
            set => items[key] = value;
        }

        public bool ContainsKey(K key) => items.ContainsKey(key);

        public ICollection<K> Keys => items.Keys;

        public List<V> Values() => items.Values.ToList();

        public void ForEach(Action<K, V> action)
        {
            foreach (var entry in items.ToList())
                action(entry.Key, entry.Value);
        }

        public IEnumerator<KeyValuePair<K, V>> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class Map
    {
        /// <summary>Repeated keys are allowed: the last entry wins.</summary>
        public static Map<K, V> Of<K, V>(params Entry<K, V>[] entries)
        {
            var map = Empty<K, V>();
            foreach (var entry in entries)
                map.Put(entry.Key, entry.Value);
            return map;
        }

        public static Map<K, V> Empty<K, V>() => new Map<K, V>(new Dictionary<K, V>());
    }

    public class Entry<K, V>
    {
        public Entry(K key, V value)
        {
            Key = key;
            Value = value;
        }

        public K Key { get; }

        public V Value { get; }
    }

    public static class Entry
    {
        public static Entry<K, V> Create<K, V>(K key, V value) => new Entry<K, V>(key, value);
    }

    public static class MapExtensions
    {
        /// <summary>Copies the dictionary, keeping its key comparer.</summary>
        public static Map<K, V> ToMap<K, V>(this IDictionary<K, V> dictionary)
        {
            var comparer = (dictionary as Dictionary<K, V>)?.Comparer;
            return new Map<K, V>(new Dictionary<K, V>(dictionary, comparer));
        }

        /// <summary>One entry per group, holding the group's first element.</summary>
        public static Map<K, V> ToMap<K, V>(this IEnumerable<IGrouping<K, V>> groups)
        {
            return new Map<K, V>(groups.ToDictionary(group => group.Key, group => group.First()));
        }
    }
}
