using UnityEngine;

namespace Garvotor.Fenix.Shared.UnityDelivery.Widgets
{
    /// <summary>
    /// The roulette's pointer, which flicks each time the wheel passes a slot.
    /// </summary>
    public class RouletteTicker : MonoBehaviour
    {
        [SerializeField] private Animator animator;

        public void Tick()
        {
            animator.SetTrigger("tick");
        }
    }
}
