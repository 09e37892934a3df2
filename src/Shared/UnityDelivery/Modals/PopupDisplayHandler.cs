/*
 * Opens and closes a popup object through this object's Animator and reports completion as
 * observables. Setup must supply the popup before Open or Close is called, since both show or hide
 * it.
 */
using UniRx;
using UnityEngine;

namespace Garvotor.Fenix.Shared.UnityDelivery.Modals
{
    public class PopupDisplayHandler : MonoBehaviour
    {
        private GameObject popupObject;
        
        public void Setup(GameObject popup)
        {
            this.popupObject = popup;
        }

        public IObservable<Unit> Open(string triggerName = "")
        {
            Animator animator = GetComponent<Animator>();
            Show();
            if (triggerName.Length > 0)
            {
                animator.SetTrigger(triggerName);
            }
            // Completes on the first state-enter of the Animator's ObservableStateMachineTrigger
            // behaviour. An empty trigger name skips SetTrigger and just waits for that event.
            return animator.GetBehaviour<UniRx.Triggers.ObservableStateMachineTrigger>().OnStateEnterAsObservable()
                .First().AsUnitObservable();
        }

        public IObservable<Unit> Close(string triggerName = "close")
        {
            Animator animator = GetComponent<Animator>();
            UniRx.Triggers.ObservableStateMachineTrigger observable = animator.GetBehaviour<UniRx.Triggers.ObservableStateMachineTrigger>();
            animator.SetTrigger(triggerName);
            // Without the behaviour, the observable emits at once. In both paths the popup is
            // hidden only when the returned observable is subscribed and emits.
            if (observable == null)
            {
                return Observable.ReturnUnit().Do(_ => Hide());
            }
            return observable.OnStateMachineExitAsObservable().First().AsUnitObservable().Do(_ => Hide());
        }

        private void Show()
        {
            popupObject.SetActive(true);
        }

        private void Hide()
        {
            popupObject.SetActive(false);
        }
    }
}
