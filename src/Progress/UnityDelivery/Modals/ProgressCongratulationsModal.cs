/*
 * Shows a completed stage's collection name and the rewards it earned, then reports each close to
 * listeners. OpenWithRewardsInfo fills the texts and reward widgets before opening. The close
 * button, the continue button and back all run the same close path. The close subject lives as
 * long as the object and is never completed, so ListenToClose subscribers get one value for every
 * close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.Progress.Core.Domain;
using Garvotor.Fenix.Shared.UnityDelivery.Modals;
using Garvotor.Fenix.Utils;
using Garvotor.UnityTranslationClient;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Progress.UnityDelivery.Modals
{
    public class ProgressCongratulationsModal : MonoBehaviour, BackAble
    {
        [SerializeField] private PopupDisplayHandler popupDisplayHandler;
        [SerializeField] private Button closeButton;
        [SerializeField] private Button continueButton;
        [SerializeField] private ParameterizedLocalizedTextMeshPro completedCollectionNameText;
        [SerializeField] private GameObject rewardsBox;
        [SerializeField] private GameObject nextStageBox;
        [SerializeField] private List<RewardsItem> rewardsItems;

        /// <summary>
        /// Never completed, so it can emit once for each open and close cycle.
        /// </summary>
        private readonly Subject<Unit> onCloseSubject = new Subject<Unit>();

        private void Awake()
        {
            // Subscribing here is what runs the Do in DoOnClose that notifies listeners.
            closeButton.onClick.AddListener(() => { DoOnClose().Subscribe(); });
            continueButton.onClick.AddListener(() => { DoOnClose().Subscribe(); });

            popupDisplayHandler.Setup(gameObject);
            gameObject.SetActive(false);
        }

        private void ShowAquiredRewards(List<Reward> rewards)
        {
            // Every widget is hidden first, so rewards from an earlier open don't stay visible.
            rewardsItems.ForEach(r => { r.obj.SetActive(false); });

            rewards.ForEach(reward =>
            {
                // Matches each reward's lowercased currency name against the serialized keys.
                // First throws if no key matches. Two rewards with the same currency write to one
                // widget, and the last amount wins.
                var widget = rewardsItems.First(r => r.key == reward.currency.ToString().ToLower()).obj;
                widget.SetActive(true);
                // Passing true also finds the text when it sits on an inactive child.
                widget.GetComponentInChildren<TextMeshProUGUI>(true).text = "x" + reward.amount;
            });
        }

        public virtual void OpenWithRewardsInfo(int stageNumber, List<Reward> rewards)
        {
            // stageNumber goes into the key unchanged, padded to two digits.
            completedCollectionNameText.RefreshByPositionWithKey($"TID_collection_{stageNumber:D2}_name");
            // Shows the rewards box and hides the next-stage box.
            ShowRewardsBox(true);
            ShowAquiredRewards(rewards);
            Open();
        }

        public virtual IObservable<Unit> ListenToClose()
        {
            return onCloseSubject;
        }

        private void Open()
        {
            popupDisplayHandler.Open(string.Empty).Subscribe();
        }

        private void ShowRewardsBox(bool active)
        {
            rewardsBox.SetActive(active);
            nextStageBox.SetActive(!active);
        }

        private IObservable<Unit> DoOnClose()
        {
            return popupDisplayHandler.Close("close")
                .Do(_ => { onCloseSubject.OnNext(Unit.Default); });
        }

        public void OnBack()
        {
            continueButton.SimulateClick();
        }
    }
}

/// <summary>
/// Pairs a reward widget with the key that is compared to a lowercased currency name.
/// </summary>
[Serializable]
public class RewardsItem
{
    [SerializeField] public GameObject obj;
    [SerializeField] public string key;
}
