/*
 * Shows one collection character in a popup, either as a newly unlocked reward or as a locked or
 * unlocked detail view. Setup(ImageProvider) must run before any show call, because every show
 * reads the big texture for the level from that provider. Each show call rebuilds the per-level
 * visuals and creates a new close subject. Close runs from the continue button or from back, waits
 * for the popup's close observable, then emits once on that subject and completes it. A level maps
 * to a stage and a character slot, with six levels per stage.
 */
using System;
using Garvotor.Fenix.Progress.Infrastructure;
using Garvotor.Fenix.Progress.UnityDelivery.Widgets;
using Garvotor.Fenix.Shared.UnityDelivery.Modals;
using Garvotor.Fenix.Shared.UnityDelivery.VideoFx;
using Garvotor.UnityTranslationClient;
using Garvotor.Fenix.Utils;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Progress.UnityDelivery.Modals
{
    public class ProgressCharacterModal : MonoBehaviour, BackAble
    {
        private Action OnCloseAction;

        [SerializeField] private PopupDisplayHandler popupDisplayHandler;
        [SerializeField] private Button continueButton;
        [SerializeField] private RawImage characterImage;
        [SerializeField] private ParameterizedLocalizedTextMeshPro nameText;
        [SerializeField] private ParameterizedLocalizedTextMeshPro descriptionText;
        [SerializeField] private ParameterizedLocalizedTextMeshPro levelText;
        [SerializeField] private ParameterizedLocalizedTextMeshPro statusText;
        [SerializeField] private ParameterizedLocalizedTextMeshPro buttonText;
        [SerializeField] private Material greyShadowMaterial;
        [SerializeField] private SimpleVfx leftConfettiVfx;
        [SerializeField] private SimpleVfx rightConfettiVfx;
        [SerializeField] private LevelRewardWidget reward;
        [SerializeField] private GameObject headerSpotlight;
        [SerializeField] private GameObject collectButtonSpotlight;

        /// <summary>
        /// Splits a level into a zero-based stage index and a one-based character slot.
        /// </summary>
        private const int NumberOfLevelsPerStage = 6;
        /// <summary>
        /// Replaced on every show, so WaitToClose must be called after the show call it belongs to;
        /// before the first show it is still null.
        /// </summary>
        private Subject<Unit> notifyOnClose;
        private ImageProvider collectionImageProvider;

        private void Awake()
        {
            // Back goes through this same listener, because OnBack simulates a click on the
            // continue button.
            continueButton.onClick.AddListener(Close);
            popupDisplayHandler.Setup(gameObject);
            gameObject.SetActive(false);
        }

        public void OnBack()
        {
            continueButton.SimulateClick();
        }

        public void Setup(ImageProvider collectionImageProvider)
        {
            this.collectionImageProvider = collectionImageProvider;
        }

        public virtual IObservable<Unit> ShowCharacterUnlock(int level)
        {
            // The unlock view always passes unlocked as true, so the character is drawn without
            // the grey material.
            Setup(level, true);
            ShowNewStatus();
            // Confetti plays from Do, so it runs on each value the open observable delivers to a
            // subscriber.
            return popupDisplayHandler.Open("showNew")
                .Do(_ => { PlayConfettis(); });
        }

        public virtual IObservable<Unit> ShowCharacterDetail(int level, bool unlocked)
        {
            Setup(level, unlocked);
            if (unlocked)
            {
                ShowUnlockedStatus();
            }
            else
            {
                ShowLockedStatus();
            }

            return popupDisplayHandler.Open("showNormal");
        }

        public virtual void ShowReward(int amount)
        {
            reward.Show(amount);
        }

        private void Setup(int level, bool unlocked)
        {
            // A fresh subject is needed because Close completes the old one, and a completed
            // subject would give new waiters no value.
            notifyOnClose = new Subject<Unit>();

            // For example, level 8 gives stage (7 / 6) = 1 and character (7 % 6) + 1 = 2, and
            // level 6 gives stage 0 and character 6.
            var stageNumber = (level - 1) / NumberOfLevelsPerStage;
            var character = (level - 1) % NumberOfLevelsPerStage + 1;

            SetLevel(level);
            SetCharacterInfo(stageNumber, character);
            SetTexture(level);
            SetGreyedOut(unlocked);
            // The reward is hidden on every setup, so ShowReward has to be called after the show
            // call to stay visible.
            reward.Hide();
        }

        private void PlayConfettis()
        {
            leftConfettiVfx.Show();
            rightConfettiVfx.Show();
        }

        private void Close()
        {
            // Listeners get one value and then completion, and only after the close observable
            // emits.
            popupDisplayHandler.Close("close")
                .Subscribe(_ =>
                {
                    notifyOnClose.OnNext(Unit.Default);
                    notifyOnClose.OnCompleted();
                });
        }

        public virtual IObservable<Unit> WaitToClose()
        {
            return notifyOnClose;
        }

        private void SetLevel(int level)
        {
            levelText.RefreshByPositionWithKey("TID_level_number", level);
        }

        private void SetCharacterInfo(int stageNumber, int character)
        {
            // stageNumber is zero-based here, so one is added before two-digit padding; stage 1,
            // character 2 gives TID_collection_02_character_02_name.
            nameText.RefreshByPositionWithKey($"TID_collection_{stageNumber + 1:D2}_character_{character:D2}_name");
            descriptionText.RefreshByPositionWithKey(
                $"TID_collection_{stageNumber + 1:D2}_character_{character:D2}_description");
        }

        private void ShowLockedStatus()
        {
            statusText.RefreshByPositionWithKey("TID_unlocks_at");
            // Locked and unlocked views share the continue label and differ only in the status
            // line.
            buttonText.RefreshByPositionWithKey("TID_continue_");
            statusText.gameObject.SetActive(true);
        }

        private void ShowUnlockedStatus()
        {
            buttonText.RefreshByPositionWithKey("TID_continue_");
            statusText.gameObject.SetActive(false);
        }

        private void ShowNewStatus()
        {
            statusText.RefreshByPositionWithKey("TID_you_unlocked");
            buttonText.RefreshByPositionWithKey("TID_collect");
            statusText.gameObject.SetActive(true);
        }

        private void SetTexture(int level)
        {
            // Throws if Setup(ImageProvider) has not run. SetNativeSize then resizes the image to
            // the new texture.
            characterImage.texture = collectionImageProvider.GetBigTexture(level);
            characterImage.SetNativeSize();
        }

        private void SetGreyedOut(bool enabled)
        {
            // A null material falls back to the default UI material; locked characters get the
            // grey shadow material.
            characterImage.material = enabled ? null : greyShadowMaterial;
        }

        public GameObject GetHeaderSpotlight()
        {
            return headerSpotlight;
        }

        public Button GetCollectButton()
        {
            return continueButton;
        }

        public GameObject GetCollectButtonSpotlight()
        {
            return collectButtonSpotlight;
        }
    }
}
