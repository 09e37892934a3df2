// Stand-in for Garvotor.Utilities (easing curves): only the members this game calls.
using System;

namespace Garvotor.Utilities
{
    /// <summary>Easing curves mapping progress 0..1 to eased progress 0..1.</summary>
    public static class Easings
    {
        public static float Linear(float t) => t;

        public static float QuadIn(float t) => t * t;

        public static float QuadOut(float t) => t * (2 - t);

        public static float QuadInOut(float t) => t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);

        public static float CubicOut(float t) => 1 - (1 - t) * (1 - t) * (1 - t);

        public static float CubicInOut(float t) => t < 0.5f ? 4 * t * t * t : 1 - 4 * (1 - t) * (1 - t) * (1 - t);

        public static float SineOut(float t) => (float) Math.Sin(t * Math.PI / 2);
    }
}
