/*
 * Shows a text message by triggering an animation and signals through its state machine when the
 * animation exits.
 */
using UniRx;
using TMPro;
using UnityEngine;

namespace Garvotor.Fenix.BattleMode.UnityDelivery
{
    public class FlyingMessage : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI messageText;

        void OnDisable() {
            // The first child is hidden on disable, so the message is not left visible the next
            // time the object is enabled.
            transform.GetChild(0).gameObject.SetActive(false);
        }

        public IObservable<Unit> Show(string text)
        {
            messageText.text = text;

            var animator = GetComponent<Animator>();
            animator.enabled = true;
            animator.SetTrigger("nomoregold");
            // A UniRx ObservableStateMachineTrigger behaviour must be on the animator controller.
            // The result emits on each state-machine exit, not only the first.
            return animator.GetBehaviour<UniRx.Triggers.ObservableStateMachineTrigger>()
                .OnStateMachineExitAsObservable()
                .AsUnitObservable();
        }
    }
}
