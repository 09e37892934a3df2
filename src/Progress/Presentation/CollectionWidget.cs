/*
 * Fills one stage card of the collection screen: it works out whether the stage is locked, already
 * unlocked or being unlocked now, then sets the six characters, the rewards box and the display
 * variant. Show must run first because it stores the view that the reward and state methods use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.AppSettings.Core.Domain;
using Garvotor.Fenix.Loader.Presentation;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Progress.UnityDelivery.Modals;
using Garvotor.Fenix.Progress.UnityDelivery.Widgets;
using UniRx;
using Commons.Extensions;

namespace Garvotor.Fenix.Progress.Presentation
{
    public class CollectionWidget
    {
        private readonly Infrastructure.ImageProvider collectionImageProvider;
        private readonly LazyInit<ProgressCharacterModal> characterModal;

        private UnityCollectionWidget view;
        /// <summary>
        /// Must agree with the six levels per stage used by ProgressImagesProvider, or textures
        /// come from the wrong stage grouping.
        /// </summary>
        private const int LEVELS_PER_STAGE = 6;

        protected CollectionWidget()
        {
        }

        public CollectionWidget(Infrastructure.ImageProvider collectionImageProvider,
            LazyInit<ProgressCharacterModal> characterModal)
        {
            this.collectionImageProvider = collectionImageProvider;
            this.characterModal = characterModal;
        }

        /// <summary>
        /// Example: stage 2 covers levels 7 to 12.
        /// </summary>
        public virtual void Show(UnityCollectionWidget view, StageConfig stageConfig, bool stageUnlock,
            bool alreadyShown, int currentStageNumber, int currentLevel)
        {
            this.view = view;
            var state = GetStageState(stageConfig.number, stageUnlock, currentStageNumber);
            int firstLevelOfStage = GetFirstLevelOfStage(stageConfig.number);
            int lastLevelOfStage = firstLevelOfStage + LEVELS_PER_STAGE - 1;
            
            view.SetActive();
            view.SetTitle(stageConfig.number);
            view.SetDescription(stageConfig.number);
            view.SetLevels(firstLevelOfStage, lastLevelOfStage);
            
            SetCharacters(view, firstLevelOfStage, currentLevel, state);
            SetRewards(stageConfig.rewards, stageConfig.number, currentStageNumber, state);
            ShowWithState(state, alreadyShown);
        }

        /// <summary>
        /// The level argument starts at the stage's first level and is incremented once per
        /// character slot, so slot 0 gets the first level and slot 5 the last.
        /// </summary>
        private void SetCharacters(UnityCollectionWidget view, int level, int currentLevel, StageStage state)
        {
            Enumerable.Range(0, LEVELS_PER_STAGE).ForEach(index =>
            {
                CollectionCharacter character = view.GetCharacter(index);

                // Example: with current level 9 in an unlocked stage 2, levels 7, 8 and 9 are
                // enabled and 10 to 12 disabled.
                bool isEnabled = IsCharacterEnabled(currentLevel, level, state);

                view.InitCharacter(character);
                view.SetCharacterName(character, level);
                view.SetCharacterEnable(character, isEnabled);
                view.SetCharacterTexture(character, GetTexture(level));
                view.SetCharacterAction(character, GetCharacterAction(level, isEnabled, state));
                level++;
            });
        }

        private UnityEngine.Texture GetTexture(int level)
        {
            return collectionImageProvider.GetSmallTexture(level);
        }

        /// <summary>
        /// Tests the UNLOCK state, not UNLOCKED, so every character shows disabled while its stage
        /// is being unlocked.
        /// </summary>
        private bool IsCharacterEnabled(int userLevel, int level, StageStage state)
        {
            var unlock = isStageUnlock(state);
            return userLevel >= level && !unlock;
        }

        /// <summary>
        /// Rewards are hidden only for an already unlocked stage that is not the current one;
        /// locked stages, the current stage and a stage being unlocked show them.
        /// </summary>
        private void SetRewards(List<RewardItemConfig> rewards, int stageNumber, int currentStage, StageStage state)
        {
            if (isStageUnlocked(state) && stageNumber != currentStage)
            {
                view.HideRewardsBox();
                return;
            }

            view.ShowRewardsBox();
            rewards.ForEach(reward => { view.ShowReward(reward.type); });
        }

        /// <summary>
        /// An UNLOCK stage falls through to ShowUnlocked once alreadyShown is true, so the unlock
        /// variant plays only on its first display.
        /// </summary>
        private void ShowWithState(StageStage state, bool alreadyShown)
        {
            if (isStageLocked(state))
                view.ShowLocked();
            else if (isStageUnlock(state) && !alreadyShown)
                view.ShowUnlock();
            else view.ShowUnlocked();
        }

        /// <summary>
        /// Example: with current stage 3 and stageUnlock true, stage 3 is UNLOCK, 2 is UNLOCKED and
        /// 4 is LOCKED; without stageUnlock stage 3 is UNLOCKED.
        /// </summary>
        private static StageStage GetStageState(int stageNumber, bool stageUnlock, int currentStageNumber)
        {
            if (stageUnlock && stageNumber == currentStageNumber)
                return StageStage.UNLOCK;

            return stageNumber <= currentStageNumber ? StageStage.UNLOCKED : StageStage.LOCKED;
        }

        private static int GetFirstLevelOfStage(int stageNumber)
        {
            return (stageNumber - 1) * LEVELS_PER_STAGE + 1;
        }

        /// <summary>
        /// Locked stages get an empty action so tapping does nothing; otherwise the lambda captures
        /// this slot's level and enabled flag.
        /// </summary>
        private Action GetCharacterAction(int level, bool isEnabled, StageStage state)
        {
            if (isStageLocked(state))
                return () => { };

            return () => { ShowCharacterDetail(level, isEnabled); };
        }

        /// <summary>
        /// The modal is created lazily on first use; both observables are subscribed without
        /// handlers and the subscriptions are not kept.
        /// </summary>
        private void ShowCharacterDetail(int level, bool isActive)
        {
            ProgressCharacterModal modal = characterModal.Get();
            modal.ShowCharacterDetail(level, isActive).Subscribe();
            modal.WaitToClose().Subscribe();
        }

        private static bool isStageUnlocked(StageStage state) => state.Equals(StageStage.UNLOCKED);

        private static bool isStageUnlock(StageStage state) => state.Equals(StageStage.UNLOCK);

        private static bool isStageLocked(StageStage state) => state.Equals(StageStage.LOCKED);
    }
}
