/*
 * Caches textures loaded from Unity Resources, keyed by a path built from the image type and the
 * zero-padded level number, and releases them on request.
 */
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Garvotor.Fenix.Progress.Infrastructure
{
    public class LevelResourceLoader
    {
        /// <summary>
        /// Keyed by full resource path, so a "Small" and a "Big" texture of the same level are
        /// separate entries.
        /// </summary>
        private readonly Dictionary<string, Texture> texturesLoaded;


        public LevelResourceLoader()
        {
            texturesLoaded = new Dictionary<string, Texture>();
        }

        public virtual bool IsLoaded(int level, string type)
        {
            string path = GetPath(level, type);
            return texturesLoaded.ContainsKey(path);
        }

        public virtual Texture Get(int level, string type)
        {
            string path = GetPath(level, type);
            // Throws KeyNotFoundException when the texture was never loaded; callers check
            // IsLoaded first.
            return texturesLoaded[path];
        }

        public virtual Texture Load(int level, string type)
        {
            string path = GetPath(level, type);
            // Resources.Load returns null when no asset exists at the path, and that null is
            // cached as well.
            Texture sprite = Resources.Load<Texture>(path);
            // Add throws on a duplicate path, so each texture must be unloaded before it is loaded
            // again.
            texturesLoaded.Add(path, sprite);
            return sprite;
        }

        public virtual void Unload(int number, string type)
        {
            string path = GetPath(number, type);

            Texture textureToUnload = texturesLoaded[path];
            texturesLoaded.Remove(path);
            // The entry is removed before the asset is released, so IsLoaded turns false at once.
            Resources.UnloadAsset(textureToUnload);
        }

        /// <summary>
        /// Example: level 7 with "Small" gives "Sprites/Collections/Small/Level_007"; D3 pads to at
        /// least three digits, so 1234 stays "1234".
        /// </summary>
        private static string GetPath(int level, string type)
        {
            string base_path = "Sprites/Collections/" + type + "/Level_";
            string number = $"{level:D3}";
            string path = base_path + number;
            return path;
        }
    }
}
