/*
 * Looks up item-request sprites by name. The sprites come from the SpriteLoader component on a
 * prefab loaded from Resources. The loaded collection is cached in a static field that all
 * instances share, and GetSprite searches it by each sprite's name.
 */
using System.Collections.Generic;
using System.Linq;
using Crackme.SpriteLoaders;
using ItemRequests.Presentation.Services;
using UnityEngine;

namespace SocialModule.Presentation
{
    public class ItemToRequestSpriteService : ItemRequestSpriteService
    {
        private const string Path = "ItemRequestSprites";

        /// <summary>
        /// Shared by every instance; it stays null until the first load.
        /// </summary>
        private static IEnumerable<Sprite> sprites;

        public ItemToRequestSpriteService()
        {
            // Each construction reloads from Resources and replaces the shared cache. The cache
            // therefore always holds the most recent load.
            LoadSpriteLoader();
        }

        private static IEnumerable<Sprite> GetSpriteLoader()
        {
            return sprites ?? LoadSpriteLoader();
        }

        private static IEnumerable<Sprite> LoadSpriteLoader()
        {
           var loader = Resources.Load<GameObject>(Path).GetComponent<SpriteLoader>().Sprites;
            sprites = loader;
            return loader;
        }

        Sprite ItemRequestSpriteService.GetSprite(string id)
        {
            // Matches the id to the sprite name with string.Equals, which is ordinal and
            // case-sensitive. It returns null when no sprite matches and throws when id is null.
            return GetSpriteLoader().FirstOrDefault(sprite => id.Equals(sprite.name));
        }
    }
}
