/*
 * Drives the player's character through animator triggers. The visible transitions for turning on,
 * turning off and unlocking are left to the animator's state machine.
 */
using UnityEngine;

namespace Garvotor.Fenix.ClassicMode.UnityDelivery.Views
{
    public class PlayerCharacter : BoardCharacter
    {
        [SerializeField] private Animator animator = null;

        public override void TurnOn()
        {
            animator.SetTrigger("turnOn");
        }

        public override void TurnOff()
        {
            animator.SetTrigger("turnOff");
        }

        public override void Unlock()
        {
            animator.SetTrigger("unlock");
        }
    }
}
