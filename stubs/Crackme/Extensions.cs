// Stand-in for Crackme (Unity helpers): only the members this game calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Crackme.Core.Utils.Extensions
{
    public static class Extensions
    {
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
                action(item);
        }

        public static void ScaleOne(this GameObject gameObject)
        {
            gameObject.transform.localScale = Vector3.one;
        }

        /// <summary>Makes the object's rect fill its parent.</summary>
        public static void Stretch(this GameObject gameObject)
        {
            var rect = (RectTransform) gameObject.transform;
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.offsetMin = Vector2.zero;
            rect.offsetMax = Vector2.zero;
        }
    }
}

namespace Crackme.SpriteLoaders
{
    /// <summary>A prefab component holding a set of sprites.</summary>
    public class SpriteLoader : MonoBehaviour
    {
        public Sprite[] Sprites;
    }
}
