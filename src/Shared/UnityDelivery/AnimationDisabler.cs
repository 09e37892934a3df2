/*
 * Turns the Animator on whenever the object is enabled and off when OnAnimationFinish is called,
 * so a finished animation stops updating.
 */
using UnityEngine;

namespace Garvotor.Fenix.Shared.UnityDelivery
{
    public class AnimationDisabler : MonoBehaviour
    {
        private Animator animator;


        private void Awake()
        {
            animator = this.GetComponent<Animator>();
        }

        private void OnEnable()
        {
            animator.enabled = true;
        }

        public void OnAnimationFinish()
        {
            animator.enabled = false;
        }

    }
}
