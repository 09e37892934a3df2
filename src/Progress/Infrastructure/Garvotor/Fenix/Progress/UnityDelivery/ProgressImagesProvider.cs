/*
 * Serves small and big level textures by grouping levels into stages of six, creating a stage's
 * images on first request and keeping at most bufferedStages stages in its list. When a new stage
 * pushes the count over that limit, the stage farthest from the new one is dropped from the list.
 * Its textures are released only if the optional source provider, set through SetSourceProvider,
 * does not report holding the same stage number; with no source provider they are always released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Functional.Maybe;
using UnityEngine;

namespace Garvotor.Fenix.Progress.Infrastructure.Garvotor.Fenix.Progress.UnityDelivery
{
    public class ProgressImagesProvider : ImageProvider
    {
        private readonly List<StageImage> stages;

        private readonly int bufferedStages;
        private readonly LevelResourceLoader levelResourceLoader;
        private ImageProvider sourceProvider;

        public ProgressImagesProvider(int bufferedStages, LevelResourceLoader levelResourceLoader)
        {
            this.bufferedStages = bufferedStages;
            this.levelResourceLoader = levelResourceLoader;
            stages = new List<StageImage>();
        }

        public void SetSourceProvider(ImageProvider sourceProvider)
        {
            this.sourceProvider = sourceProvider;
        }


        public Texture GetSmallTexture(int levelNumber) => GetLevel(levelNumber).SmallTexture();

        public Texture GetBigTexture(int levelNumber) => GetLevel(levelNumber).BigTexture();

        /// <summary>
        /// Reports only stages currently in this provider's list, which lets another provider's
        /// eviction decide whether to keep textures loaded.
        /// </summary>
        public bool HasStage(int stageNumber) => stages.Exists(stage => stageNumber == stage.Number);

        /// <summary>
        /// Finds or creates the stage first, then asks that stage for the level, so a texture
        /// request can trigger an eviction.
        /// </summary>
        private LeveImage GetLevel(int levelNumber)
        {
            var stageNumber = GetStageNumber(levelNumber);
            var stage = GetStage(stageNumber).OrElse(() => LoadStage(stageNumber));
            return stage.GetLevel(levelNumber);
        }

        /// <summary>
        /// Example: level 6 gives (5)/6+1 = 1 and level 7 gives (6)/6+1 = 2; the six must match the
        /// grouping used by the collection screen.
        /// </summary>
        private int GetStageNumber(int level)
        {
            int levelsPerStage = 6;
            return (level - 1)/levelsPerStage + 1;
        }

        /// <summary>
        /// Called with a stage number, despite the parameter name.
        /// </summary>
        private Maybe<StageImage> GetStage(int levelNumber)
            => stages.FirstMaybe(stage => levelNumber == stage.Number);

        private StageImage LoadStage(int stageNumber)
        {
            var stage = new StageImage(stageNumber, levelResourceLoader);
            stages.Add(stage);
            // The new stage has distance 0 from itself, so with one or more buffered stages
            // another stage is picked.
            if (stages.Count > bufferedStages) Unload(stageNumber);
            return stage;
        }

        private void Unload(int stageNumber)
        {
            // Removal from the list happens before the source check, so the stage is forgotten
            // here even when its textures stay loaded.
            var stageToUnload = GetStageToUnload(stageNumber);
            RemoveStage(stageToUnload);
            if (SourceHasStage(stageToUnload.Number))
                return;

            Unload(stageToUnload);
        }

        private bool SourceHasStage(int stageNumber)
        {
            if (sourceProvider == null)
                return false;

            return sourceProvider.HasStage(stageNumber);
        }

        /// <summary>
        /// Largest absolute distance wins; e.g. with stages 1, 2 and 5 and new stage 5, stage 1 is
        /// picked. Ties keep list order because the ordering is stable.
        /// </summary>
        private StageImage GetStageToUnload(int stageNumber)
            => stages.OrderByDescending(
                stage =>
                {
                    var diffFromStageToUnload = Math.Abs(stage.Number - stageNumber);
                    return diffFromStageToUnload;
                }).First();

        private void Unload(StageImage stageToUnload)
            => stageToUnload.Unload();


        private void RemoveStage(StageImage stageToUnload)
            => stages.Remove(stageToUnload);
    }
}
