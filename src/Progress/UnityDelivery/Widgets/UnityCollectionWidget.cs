/*
 * One row of a recycled collections list. It shows a stage's title, description and level range,
 * its character slots, and a box of reward icons. Outside code drives it through thin virtual
 * setters; the character slots and the rewards box are serializable helpers nested in the row.
 * Animator triggers switch the row between the locked, unlocked and unlock looks.
 */
using System;
using System.Collections.Generic;
using Garvotor.UnityTranslationClient;
using Garvotor.Fenix.Shared.UnityDelivery.Widgets.Scroll;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Progress.UnityDelivery.Widgets
{
    public class UnityCollectionWidget : MonoBehaviour, RecyclerViewItemFenix
    {
        [SerializeField] private ParameterizedLocalizedTextMeshPro collectionName;
        [SerializeField] private ParameterizedLocalizedTextMeshPro collectionDescription;
        [SerializeField] private ParameterizedLocalizedTextMeshPro levels;
        [SerializeField] private List<CollectionCharacter> characters;
        [SerializeField] private RewardsBox rewardsBox;
        [SerializeField] private Material disableMaterial;
        [SerializeField] private Animator animator;
        public int Index { get; private set; }
        /// <summary>
        /// Stays null until Initialize runs.
        /// </summary>
        public RectTransform RectTransform { get; private set; }

        public void Initialize()
        {
            RectTransform = GetComponent<RectTransform>();
        }

        public virtual void SetActive()
        {
            gameObject.SetActive(true);
        }

        public virtual void SetTitle(int stageNumber)
        {
            // stageNumber goes in unchanged and padded, so 3 gives TID_collection_03_name.
            var key = $"TID_collection_{stageNumber:D2}_name";
            collectionName.RefreshByPositionWithKey(key);
        }

        public virtual void SetDescription(int stageNumber)
        {
            var key = $"TID_collection_{stageNumber:D2}_txt";
            collectionDescription.RefreshByPositionWithKey(key);
        }

        public virtual void SetLevels(int firstLevel, int lastLevel)
        {
            // The range key takes the first and last level as its two positional parameters.
            levels.RefreshByPositionWithKey("TID_level_range", firstLevel, lastLevel);
        }

        public virtual void SetCharacterAction(CollectionCharacter character, Action action)
        {
            character.SetAction(action);
        }

        public virtual void SetCharacterTexture(CollectionCharacter character, Texture texture)
        {
            character.SetTexture(texture);
        }

        public virtual void SetCharacterEnable(CollectionCharacter character, Boolean isEnabled)
        {
            character.SetEnable(isEnabled);
        }

        public virtual void InitCharacter(CollectionCharacter character)
        {
            // Call once per character before its first click; each call adds another click
            // listener.
            character.Init(disableMaterial);
        }

        public virtual void SetCharacterName(CollectionCharacter character, int level)
        {
            character.SetName(level);
        }

        public virtual CollectionCharacter GetCharacter(int index)
        {
            // Indexes the serialized list and throws if the index is out of range.
            return characters[index];
        }

        public virtual void ShowUnlocked()
        {
            animator.SetTrigger("unlocked");
        }

        public virtual void ShowLocked()
        {
            animator.SetTrigger("locked");
        }
        
        public virtual void ShowUnlock()
        {
            // The trigger fires one second after the call. The subscription is not kept, so the
            // delay cannot be cancelled.
            Observable.ReturnUnit()
                .Delay(TimeSpan.FromSeconds(1))
                .Do(_ => { animator.SetTrigger("unlock"); }).Subscribe();
        }

        public virtual void ShowRewardsBox()
        {
            rewardsBox.Show();
        }

        public virtual void HideRewardsBox()
        {
            rewardsBox.Hide();
        }

        public virtual void ShowReward(string reward)
        {
            rewardsBox.ShowReward(reward);
        }
    }
    
    /// <summary>
    /// One character slot in a row. It holds its own click action and the disable material that
    /// greys it out.
    /// </summary>
    [Serializable]
    public class CollectionCharacter
    {
        [SerializeField] private RawImage image;
        [SerializeField] private Button button;
        [SerializeField] private ParameterizedLocalizedTextMeshPro nameText;
        
        private Material disableMaterial;
        private Action OnClick;
        private const int NumberOfLevelsPerStage = 6;

        public void Init(Material disableMaterial)
        {
            this.disableMaterial = disableMaterial;

            // OnClick is read at click time, so SetAction can come before or after Init, but it
            // must come before the first click.
            button.onClick.AddListener(() => { OnClick.Invoke(); });
        }

        public void SetName(int level)
        {
            // The stage is one-based here: level 8 gives stage (7 / 6) + 1 = 2 and character 2,
            // which makes TID_collection_02_character_02_name.
            var stageNumber = (level - 1) / NumberOfLevelsPerStage + 1;
            var curCharacter = (level - 1) % NumberOfLevelsPerStage + 1;
            var key = "TID_collection_{0:D2}_character_{1:D2}_name";
            nameText.RefreshByPositionWithKey(string.Format(key, stageNumber, curCharacter));
        }

        public void SetTexture(Texture texture)
        {
            image.texture = texture;
        }

        public void SetAction(Action action)
        {
            OnClick = action;
        }

        public void SetEnable(bool isEnabled)
        {
            if (isEnabled)
            {
                Enable();
            }
            else
            {
                Disable();
            }
        }

        private void Enable()
        {
            // A null material restores the default UI material; Disable swaps in the material
            // passed to Init.
            image.material = null;
        }

        private void Disable()
        {
            image.material = disableMaterial;
        }
    }
    
    /// <summary>
    /// Groups the six reward icons under one container, shown or hidden together, with single icons
    /// turned on by name.
    /// </summary>
    [Serializable]
    internal class RewardsBox
    {
        [SerializeField] private GameObject container;
        [SerializeField] private GameObject bomb;
        [SerializeField] private GameObject skip;
        [SerializeField] private GameObject doubleGuess;
        [SerializeField] private GameObject extraTime;
        [SerializeField] private GameObject lives;
        [SerializeField] private GameObject gold;

        /// <summary>
        /// Built lazily on the first Show, from the serialized icon fields.
        /// </summary>
        private List<GameObject> rewards;

        public void Hide()
        {
            container.SetActive(false);
        }

        public void Show()
        {
            // Show hides every icon first; ShowReward then turns on single icons one by one.
            HideRewards();
            container.SetActive(true);
        }

        public void ShowReward(string reward)
        {
            GameObject widget;
            // GetByType returns null for any unknown string, and SetActive on null then throws, so
            // the reward must be one of the six names below.
            widget = GetByType(reward);
            widget.SetActive(true);
        }

        private List<GameObject> GetRewards()
        {
            if (rewards == null)
            {
                rewards = new List<GameObject>()
                {
                    bomb, skip, doubleGuess, extraTime, lives, gold
                };
            }

            return rewards;
        }

        private void HideRewards()
        {
            GetRewards().ForEach(reward => { reward.SetActive(false); });
        }

        private GameObject GetByType(string type)
        {
            // The singular "live" selects the lives icon.
            if (type == "live")
            {
                return lives;
            }

            if (type == "bomb")
            {
                return bomb;
            }

            if (type == "skip")
            {
                return skip;
            }

            if (type == "double_guess")
            {
                return doubleGuess;
            }

            if (type == "extra_time")
            {
                return extraTime;
            }

            if (type == "gold")
            {
                return gold;
            }

            return null;
        }
    }
}
