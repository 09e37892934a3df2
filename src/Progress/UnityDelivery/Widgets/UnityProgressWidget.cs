/*
 * Drives the progress panel: a stage title, six character slots and a progress bar toward the next
 * level with a crown effect. Outside code calls it through the ProgressWidget interface.
 * Setup(ImageProvider) must run before SetStage, which fills every slot from the stage's first
 * level; EnableCharacters then greys the slots not yet reached, and SetBarProgress moves the bar.
 * ProgressBar, Levels and Character are serializable helpers held as fields, and each assumes six
 * characters per stage.
 */
using System;
using Garvotor.Fenix.Progress.Infrastructure;
using Garvotor.Fenix.Progress.Presentation;
using Garvotor.UnityTranslationClient;
using Garvotor.Fenix.Shared.UnityDelivery.VideoFx;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Garvotor.Utilities.Rx;
using Garvotor.Utilities;

namespace Garvotor.Fenix.Progress.UnityDelivery.Widgets
{
    public class UnityProgressWidget : MonoBehaviour, ProgressWidget
    {
        private ImageProvider collectionImageProvider;

        /// <summary>
        /// Raised by the show-collections button; a click with no subscriber throws.
        /// </summary>
        public event Action OnShowCollections;

        [SerializeField] private ParameterizedLocalizedTextMeshPro title;
        [SerializeField] private GameObject inProgressContainer;
        [SerializeField] private GameObject finishedContainer;
        [SerializeField] private ProgressBar progressBar;
        [SerializeField] private Button showCollectionsButton;
        [SerializeField] private Levels levels;

        private void Awake()
        {
            // Hidden until ShowInProgress or ShowFinished activates it.
            gameObject.SetActive(false);
            showCollectionsButton.onClick.AddListener(() => { OnShowCollections.Invoke(); });
        }

        public void Setup(ImageProvider collectionImageProvider)
        {
            this.collectionImageProvider = collectionImageProvider;
        }

        public virtual void ShowInProgress()
        {
            gameObject.SetActive(true);
            inProgressContainer.SetActive(true);
            finishedContainer.SetActive(false);
        }

        public virtual void ShowFinished()
        {
            gameObject.SetActive(true);
            inProgressContainer.SetActive(false);
            finishedContainer.SetActive(true);
        }

        public IObservable<Unit> DelayBeforeCharacterPopup()
        {
            // Emits a single value after 0.5 s and has no other effect.
            return Observable.ReturnUnit().Delay(TimeSpan.FromSeconds(0.5f));
        }

        public void SetNextLevel(int level)
        {
            progressBar.SetNextLevel(level);
        }

        public void SetStage(int stageNumber, int firstLevel)
        {
            SetCharactersForStage(firstLevel);
            SetTitle(stageNumber);
        }

        private void SetCharactersForStage(int firstLevel)
        {
            // Must match the six slots that Levels exposes.
            const int charactersPerStage = 6;

            // The loop variable is a slot index from 0 to 5; with firstLevel 7, the slots show
            // levels 7 to 12.
            for (var level = 0; level < charactersPerStage; level++)
            {
                var character = levels.GetItem(level);
                var levelNumber = firstLevel + level;
                // Throws if Setup(ImageProvider) has not run.
                character.SetTexture(collectionImageProvider.GetSmallTexture(levelNumber));
                character.SetName(levelNumber);
            }
        }

        private void SetTitle(int stageNumber)
        {
            // stageNumber goes into the key unchanged, padded to two digits.
            title.RefreshByPositionWithKey(($"TID_collection_{stageNumber:D2}_name"));
        }

        public void EnableCharacters(int charactersEnabled, int firstStageLevel)
        {
            const int charactersPerStage = 6;
            for (var level = 0; level < charactersPerStage; level++)
            {
                // For example, charactersEnabled 2 with firstStageLevel 7 enables slots 0 and 1
                // and greys slots 2 to 5, which show levels 9 to 12.
                var enabled = level < charactersEnabled;
                var levelNumber = firstStageLevel + level;
                ToggleCharacter(level, enabled, levelNumber);
            }
        }

        public void SetCharacterButtonAction(int index, Action onClick)
        {
            // index is a slot from 0 to 5.
            levels.GetItem(index).SetAction(onClick);
        }

        private void ToggleCharacter(int index, bool active, int level)
        {
            if (active)
            {
                levels.GetItem(index).Enable();
            }
            else
            {
                levels.GetItem(index).Disable(level);
            }
        }

        public IObservable<Unit> SetBarProgress(int actual, int max, bool animated)
        {
            return progressBar.SetBarProgress(actual, max, animated);
        }

        public IObservable<Unit> AnimateCrown()
        {
            return progressBar.AnimateCrown();
        }
    }

    [Serializable]
    internal class ProgressBar
    {
        /// <summary>
        /// The fill tween takes 0.2 s; the height pulse splits the same time one part up to two
        /// parts down.
        /// </summary>
        private const float BarAnimationLength = 0.2f;
        private const float BarAnimationInOutRelation = 3f;
        private const float BarAnimationPulseScale = 0.6f;

        [SerializeField] private Slider progressBar;
        [SerializeField] private TextMeshProUGUI nextLevel;
        [SerializeField] private AnimatorVfx crownsAnimation;
        [SerializeField] private ParameterizedLocalizedTextMeshPro status;

        public void SetNextLevel(int level)
        {
            nextLevel.text = level.ToString();
        }

        public IObservable<Unit> SetBarProgress(int actual, int max, bool animated)
        {
            // Starting from the slider's current value lets the animation continue from whatever
            // was shown before.
            var actualValue = progressBar.value;
            // Float division: 3 of 6 gives 0.5. A max of zero gives infinity, or NaN when actual
            // is also zero.
            var expectedValue = (float) actual / (float) max;
            if (!animated)
            {
                SetFill(expectedValue);
                SetStatus(actual, max);
                return Observable.ReturnUnit();
            }

            // The fill tween and the height pulse run together. Last waits until both complete,
            // then the status text updates once and one Unit is emitted.
            return RxTween.Make(actualValue, expectedValue, BarAnimationLength, Easings.Linear)
                .Do(SetFill)
                .Merge(ScaleBarHeight().Do(SetProgressBarHeightScale))
                .Last()
                .Do(_ =>
                {
                    SetStatus(actual, max);
                })
                .AsUnitObservable();
        }

        private void SetFill(float value)
        {
            progressBar.value = value;
        }

        private void SetStatus(int actual, int max)
        {
            // Shows actual and max as the two positional parameters.
            status.RefreshByPosition(actual.ToString(), max.ToString());
        }

        public IObservable<Unit> AnimateCrown()
        {
            var trajectoryOptions = new[]
            {
                "vfxShootingstarTrajectoryA",
                "vfxShootingstarTrajectoryB",
                "vfxShootingstarTrajectoryC"
            };

            // Picks one of three trajectory triggers, each equally likely.
            var animationTrigger = PickRandomString(trajectoryOptions);

            // First completes the result after Show's first emission.
            return crownsAnimation
                .Show(animationTrigger)
                .First()
                .AsUnitObservable();
        }

        private string PickRandomString(params string[] strings)
        {
            // The integer overload of Range excludes the maximum, so the index runs from 0 to
            // Length - 1.
            var stringIndex = UnityEngine.Random.Range(0, strings.Length);
            return strings[stringIndex];
        }

        private IObservable<float> ScaleBarHeight()
        {
            // In takes 0.2 / 3 ≈ 0.067 s and out ≈ 0.133 s, as the y scale goes 0.5 → 0.6 → 0.5.
            var inDuration = BarAnimationLength / BarAnimationInOutRelation;
            var outDuration = BarAnimationLength - inDuration;
            return RxTween.Make(0.5f, BarAnimationPulseScale, inDuration, Easings.SineOut)
                .Concat(RxTween.Make(BarAnimationPulseScale, 0.5f, outDuration, Easings.CubicOut));
        }

        private void SetProgressBarHeightScale(float heightScale)
        {
            // Only the y scale changes; x and z keep their current values.
            var rectTransform = progressBar.GetComponent<RectTransform>();
            rectTransform.localScale = new Vector3(rectTransform.localScale.x, heightScale,
                rectTransform.localScale.z);
        }
    }

    [Serializable]
    internal class Levels
    {
        [SerializeField] private Material disableMaterial;
        [SerializeField] private Character first;
        [SerializeField] private Character second;
        [SerializeField] private Character third;
        [SerializeField] private Character fourth;
        [SerializeField] private Character fifth;
        [SerializeField] private Character sixth;

        /// <summary>
        /// Built lazily by the first GetItem, which also calls Init on every character once.
        /// </summary>
        private System.Collections.Generic.List<Character> items;

        private void Init()
        {
            items = new System.Collections.Generic.List<Character>
            {
                first,
                second,
                third,
                fourth,
                fifth,
                sixth
            };

            foreach (var item in items)
            {
                item.Init(disableMaterial);
            }
        }

        public Character GetItem(int index)
        {
            if (items == null)
            {
                Init();
            }

            // index runs from 0 to 5; any other value throws.
            return items[index];
        }
    }

    [Serializable]
    internal class Character
    {
        [SerializeField] private RawImage image;
        [SerializeField] private Button button;
        [SerializeField] private GameObject levelContainer;
        [SerializeField] private TextMeshProUGUI levelNumber;
        [SerializeField] private ParameterizedLocalizedTextMeshPro nameText;

        private Material disableMaterial;
        private Action OnClick;
        private const int NumberOfLevelsPerStage = 6;

        public void Init(Material disableMaterial)
        {
            this.disableMaterial = disableMaterial;

            // OnClick is read at click time, so SetAction must run before the first click.
            button.onClick.AddListener(() => { OnClick.Invoke(); });
        }

        public void SetName(int level)
        {
            // Zero-based stage, with one added in the format: level 12 gives stage 1 and character
            // 6, which makes TID_collection_02_character_06_name.
            var stageNumber = (level - 1) / NumberOfLevelsPerStage;
            var curCharacter = (level - 1) % NumberOfLevelsPerStage + 1;
            var key = "TID_collection_{0:D2}_character_{1:D2}_name";
            nameText.RefreshByPositionWithKey(string.Format(key, stageNumber + 1, curCharacter));
        }

        public void SetTexture(Texture texture)
        {
            image.texture = texture;
        }

        public void Enable()
        {
            image.material = null;
            // Unlocked slots hide the level label; Disable shows it with the level needed.
            levelContainer.SetActive(false);
        }

        public void Disable(int level)
        {
            image.material = disableMaterial;
            levelContainer.SetActive(true);
            levelNumber.text = level.ToString();
        }

        public void SetAction(Action action)
        {
            OnClick = action;
        }
    }
}
