/*
 * Crown progress counter. Set activates the widget, writes "current/limit" and the level, and
 * shows the alert background once the amount reaches the limit: 5/5 or 6/5 shows it, 4/5 hides it.
 */
using System;
using TMPro;
using UniRx;
using UnityEngine;

namespace Garvotor.Fenix.ClassicMode.UnityDelivery.Views {
    public class CrownsCounterWidget : MonoBehaviour {
        [SerializeField] TextMeshProUGUI currentProgressText;
        [SerializeField] TextMeshProUGUI currentLevelText;
        [SerializeField] GameObject alertBackground;
        [SerializeField] Animator animator;

        public void Hide() {
            gameObject.SetActive(false);
        }

        public void Set(int currentAmount, int collectionLimit, int currentLevel) {
            gameObject.SetActive(true);
            currentProgressText.text = currentAmount + "/" + collectionLimit;
            currentLevelText.text = currentLevel.ToString();
            var completed = currentAmount >= collectionLimit;
            alertBackground.SetActive(completed);
        }

        public IObservable<Unit> ShowFx() {
            animator.SetTrigger("showFx");
            // The returned observable emits once, a quarter second after the trigger, so callers
            // can chain work after the effect starts.
            return Observable.ReturnUnit().Delay(TimeSpan.FromSeconds(0.25));
        }
    }
}
