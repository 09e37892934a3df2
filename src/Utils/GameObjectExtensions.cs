/*
 * Lists the direct children of a GameObject that are active in the hierarchy.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Garvotor.Fenix.Utils
{
    public static class GameObjectExtensions
    {
        public static List<GameObject> GetActiveChilds(this GameObject gameObject)
        {
            // Only direct children are enumerated, not deeper descendants. Because
            // activeInHierarchy also checks parents, an inactive parent yields an empty list.
            return gameObject.transform
                .Cast<Transform>()
                .Select(transform => transform.gameObject)
                .Where(IsActive())
                .ToList();
        }

        /// <summary>
        /// Returns a fresh predicate on each call.
        /// </summary>
        private static System.Func<GameObject, bool> IsActive()
        {
            return screen => screen.activeInHierarchy;
        }
    }
}
