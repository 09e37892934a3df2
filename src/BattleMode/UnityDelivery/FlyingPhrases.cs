/*
 * Shows a phrase in a label and plays its scale tween, and cancels the tween subscription and
 * hides the label when disabled.
 */
using Garvotor.Fenix.UnityDelivery.Widgets;
using Garvotor.Utilities.Rx;
using UniRx;
using UnityEngine;
using Observable = UniRx.Observable;

namespace Garvotor.Fenix.BattleMode.UnityDelivery {
    public class FlyingPhrases : MonoBehaviour
    {
        [SerializeField] private TMPro.TextMeshProUGUI label;
        private readonly Disposer subscriptions = Disposer.Create();

        public void Show(string phrase)
        {
            // The label's object must carry a ScaleTweener.
            var scaleTweener = label.GetComponent<ScaleTweener>();
            label.SetText(phrase);
            // Subscriptions left from an earlier Show are disposed before the new tween's
            // subscription is added, so a phrase shown quickly after another replaces its tween.
            subscriptions.Dispose();
            subscriptions.Add(scaleTweener.Play().Subscribe());
            label.gameObject.SetActive(true);
        }

        void OnDisable() {
            subscriptions.Dispose();
            label.gameObject.SetActive(false);
        }
    }
}
