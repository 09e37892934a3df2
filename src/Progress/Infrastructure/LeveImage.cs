/*
 * Loads and releases the "Small" and "Big" textures of one level on demand through the shared
 * LevelResourceLoader.
 */
using Functional.Maybe;
using UnityEngine;

namespace Garvotor.Fenix.Progress.Infrastructure
{
    public class LeveImage
    {
        private readonly LevelResourceLoader levelResourceLoader;

        public LeveImage(int number, LevelResourceLoader levelResourceLoader)
        {
            this.levelResourceLoader = levelResourceLoader;
            Number = number;
        }

        public int Number { get; private set; }

        public Texture SmallTexture() => GetTexture("Small");
        public Texture BigTexture() => GetTexture("Big");

        public void Unload()
        {
            Unload("Small");
            Unload("Big");
        }

        /// <summary>
        /// Checks IsLoaded first because the loader's Load adds to a dictionary and would throw on
        /// a path already cached.
        /// </summary>
        private Texture GetTexture(string type)
        {
            if (!levelResourceLoader.IsLoaded(Number, type))
                levelResourceLoader.Load(Number, type);
            return levelResourceLoader.Get(Number, type);
        }

        /// <summary>
        /// Checks IsLoaded first because the loader's Unload indexes the dictionary directly and
        /// throws for a path that is not cached.
        /// </summary>
        private void Unload(string type)
        {
            if (levelResourceLoader.IsLoaded(Number, type))
                levelResourceLoader.Unload(Number, type);
        }
    }
}
