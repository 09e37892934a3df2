/*
 * Full-screen container for the collections scroll list. Show stores a close callback and
 * activates the view. The close button, or back through a simulated click, sets the animator's
 * close trigger, waits half a second, hides the view and then invokes the callback. Awake hides
 * the view until Show is called.
 */
using System;
using Garvotor.Fenix.Shared.UnityDelivery.Widgets.Scroll;
using Garvotor.Fenix.Utils;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Progress.UnityDelivery.Widgets
{
    public class UnityCollectionsView : MonoBehaviour, BackAble
    {
        /// <summary>
        /// Set by Show. It is still null if the close button is used before any Show.
        /// </summary>
        private Action OnClose;

        [SerializeField] private Button close;
        [SerializeField] private RecyclerViewScrollFenix scrollView;
        [SerializeField] private Animator animator;

        private void Awake()
        {
            close.onClick.AddListener(DoOnClose);
            Hide();
        }

        public void OnBack()
        {
            close.SimulateClick();
        }

        private void DoOnClose()
        {
            // The callback runs after Hide, at the end of the close sequence.
            Close().Do(_ => OnClose.Invoke()).Subscribe();
        }

        public virtual void Show(Action OnClose)
        {
            this.OnClose = OnClose;
            gameObject.SetActive(true);
        }

        private IObservable<Unit> Close()
        {
            // The trigger is set as soon as the sequence is subscribed; Hide runs 0.5 s later.
            return Observable.ReturnUnit()
                .Do(_ => { animator.SetTrigger("close"); })
                .Delay(System.TimeSpan.FromSeconds(0.5f))
                .Do(_ => { Hide(); });
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public RecyclerViewScrollFenix GetScrollView()
        {
            return scrollView;
        }
    }
}
