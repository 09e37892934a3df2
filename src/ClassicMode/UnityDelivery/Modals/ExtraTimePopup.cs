/*
 * Offers extra time for a price. Show displays whether the cost comes from stock or gold and
 * starts a six-second countdown. It returns a stream that yields true on accept and false on
 * cancel, back or timeout, whichever comes first, and the popup hides afterwards.
 */
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Utils;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.ClassicMode.UnityDelivery.Modals
{
    public class ExtraTimePopup : MonoBehaviour, BackAble {
        [SerializeField] private Button acceptButton;
        [SerializeField] private Button cancelButton;
        [SerializeField] private TextMeshProUGUI timer;
        [SerializeField] private GameObject stockObject;
        [SerializeField] private GameObject goldObject;
        [SerializeField] private TextMeshProUGUI stockCost;
        [SerializeField] private TextMeshProUGUI goldCost;

        /// <summary>
        /// Built once in Awake by mapping each button's clicks to a fixed boolean, so Show can
        /// merge them with the timeout.
        /// </summary>
        private IObservable<bool> onAccept;
        private IObservable<bool> onCancel;

        private const float TimeToAccept = 6f;

        private void Awake() {
            onAccept = acceptButton.onClick.AsObservable().Select(_ => true);
            onCancel = cancelButton.onClick.AsObservable().Select(_ => false);
            gameObject.SetActive(false);
        }

        public virtual IObservable<bool> Show(SubstractReceipt substractReceipt) {
            ShowCost(substractReceipt);
            gameObject.SetActive(true);

            float timeLeft = TimeToAccept;
            // The countdown is cold: it only starts ticking when the returned stream is
            // subscribed. Each frame subtracts deltaTime and redraws the timer, TakeWhile stops
            // once the time reaches zero, and Last turns that completion into a single false.
            var onTimeout = Observable.EveryUpdate()
                .Do(_ => timeLeft -= Time.deltaTime)
                .Do(_ => timer.text = GenerateTimeText(timeLeft))
                .TakeWhile(_ => timeLeft > 0)
                .Last()
                .Select(_ => false);

            // First keeps whichever of accept, cancel or timeout emits first and drops the rest,
            // which also ends the per-frame countdown subscription.
            return Observable.Merge(onAccept, onCancel, onTimeout)
                .First()
                .Do(_ => gameObject.SetActive(false));
        }

        private string GenerateTimeText(float timeLeft) {
            // Caps the display at 5 and truncates: 5.98 seconds left shows 5, 2.3 shows 2 and 0.4
            // shows 0.
            int intTimeLeft = (int) Mathf.Min(timeLeft, (int) TimeToAccept - 1);
            return intTimeLeft+"\"";
        }

        /// <summary>
        /// A receipt from any other source leaves both cost displays as they were.
        /// </summary>
        private void ShowCost(SubstractReceipt substractReceipt) {
            var substractedFrom = substractReceipt.substractedFrom;
            if (substractedFrom.Equals(SubstractedFrom.Stock)) {
                ShowStockBalance(substractReceipt.balance);
            } else if (substractedFrom.Equals(SubstractedFrom.Gold)) {
                ShowGoldCost(substractReceipt.amount);
            }
        }

        private void ShowStockBalance(int balance) {
            stockObject.SetActive(true);
            goldObject.SetActive(false);
            stockCost.text = $"x{balance}";
        }

        private void ShowGoldCost(int cost) {
            stockObject.SetActive(false);
            goldObject.SetActive(true);
            goldCost.text = $"{cost}";
        }

        public void OnBack() {
            cancelButton.SimulateClick();
        }
    }
}
