/*
 * Keeps the LeveImage objects of one stage, creating each on first request and returning the same
 * object afterwards.
 */
using System.Collections.Generic;
using Functional.Maybe;

namespace Garvotor.Fenix.Progress.Infrastructure
{
    public class StageImage
    {
        private readonly LevelResourceLoader resourcceLoader;
        private readonly List<LeveImage> levels;

        public StageImage(int number, LevelResourceLoader resourcceLoader)
        {
            this.resourcceLoader = resourcceLoader;
            levels = new List<LeveImage>();
            Number = number;
        }

        public int Number { get; private set; }

        public LeveImage GetLevel(int levelNumber) => levels.FirstMaybe(level => levelNumber == level.Number).OrElse(() => LoadLevel(levelNumber));

        private LeveImage LoadLevel(int levelNumber)
        {
            var level = new LeveImage(levelNumber, resourcceLoader);
            levels.Add(level);
            return level;
        }

        /// <summary>
        /// Releases textures of every level created so far but keeps the level objects, which
        /// reload their textures on the next request.
        /// </summary>
        public void Unload() => levels.ForEach(level => level.Unload());
    }
}
