// Stand-in for Functional.Maybe (option type and its extension methods): only the members this game calls.
using System;
using System.Collections.Generic;

namespace Functional.Maybe
{
    public readonly struct Maybe<T> : IEquatable<Maybe<T>>
    {
        public static readonly Maybe<T> Nothing = default;

        private readonly T value;

        public Maybe(T value)
        {
            this.value = value;
            HasValue = true;
        }

        public bool HasValue { get; }

        public T Value => HasValue ? value : throw new InvalidOperationException("Maybe has no value");

        public bool Equals(Maybe<T> other) =>
            HasValue == other.HasValue && (!HasValue || EqualityComparer<T>.Default.Equals(value, other.value));

        public override bool Equals(object obj) => obj is Maybe<T> other && Equals(other);

        public override int GetHashCode() => HasValue ? EqualityComparer<T>.Default.GetHashCode(value) ^ 1 : 0;

        public static bool operator ==(Maybe<T> left, Maybe<T> right) => left.Equals(right);

        public static bool operator !=(Maybe<T> left, Maybe<T> right) => !left.Equals(right);
    }

    public static class MaybeConvertions
    {
        public static Maybe<T> ToMaybe<T>(this T value) => value == null ? Maybe<T>.Nothing : new Maybe<T>(value);

        public static Maybe<T> ToMaybe<T>(this T? value) where T : struct =>
            value.HasValue ? new Maybe<T>(value.Value) : Maybe<T>.Nothing;
    }

    public static class MaybeReturns
    {
        public static T OrElse<T>(this Maybe<T> maybe, T other) => maybe.HasValue ? maybe.Value : other;

        public static T OrElse<T>(this Maybe<T> maybe, Func<T> other) => maybe.HasValue ? maybe.Value : other();

        public static T OrElse<T>(this Maybe<T> maybe, Func<Exception> error) =>
            maybe.HasValue ? maybe.Value : throw error();

        public static T OrElseDefault<T>(this Maybe<T> maybe) => maybe.HasValue ? maybe.Value : default;

        public static bool IsSomething<T>(this Maybe<T> maybe) => maybe.HasValue;

        public static bool IsNothing<T>(this Maybe<T> maybe) => !maybe.HasValue;

        public static TR SelectOrElse<T, TR>(this Maybe<T> maybe, Func<T, TR> selector, Func<TR> other) =>
            maybe.HasValue ? selector(maybe.Value) : other();
    }

    public static class MaybeSideEffects
    {
        public static Maybe<T> Do<T>(this Maybe<T> maybe, Action<T> action)
        {
            if (maybe.HasValue)
                action(maybe.Value);
            return maybe;
        }

        public static Maybe<T> DoWhenAbsent<T>(this Maybe<T> maybe, Action action)
        {
            if (!maybe.HasValue)
                action();
            return maybe;
        }
    }

    public static class MaybeLinq
    {
        public static Maybe<TR> Select<T, TR>(this Maybe<T> maybe, Func<T, TR> selector) =>
            maybe.HasValue ? selector(maybe.Value).ToMaybe() : Maybe<TR>.Nothing;

        public static Maybe<TR> SelectMany<T, TR>(this Maybe<T> maybe, Func<T, Maybe<TR>> selector) =>
            maybe.HasValue ? selector(maybe.Value) : Maybe<TR>.Nothing;

        public static Maybe<T> Where<T>(this Maybe<T> maybe, Func<T, bool> predicate) =>
            maybe.HasValue && predicate(maybe.Value) ? maybe : Maybe<T>.Nothing;

        public static Maybe<TR> SelectMaybe<T, TR>(this Maybe<T> maybe, Func<T, Maybe<TR>> selector) =>
            maybe.SelectMany(selector);
    }

    public static class MaybeEnumerable
    {
        public static Maybe<T> FirstMaybe<T>(this IEnumerable<T> items)
        {
            foreach (var item in items)
                return item.ToMaybe();
            return Maybe<T>.Nothing;
        }

        public static Maybe<T> FirstMaybe<T>(this IEnumerable<T> items, Func<T, bool> predicate)
        {
            foreach (var item in items)
                if (predicate(item))
                    return item.ToMaybe();
            return Maybe<T>.Nothing;
        }

        public static Maybe<TV> Lookup<TK, TV>(this IDictionary<TK, TV> dictionary, TK key) =>
            dictionary.TryGetValue(key, out var value) ? value.ToMaybe() : Maybe<TV>.Nothing;
    }
}
