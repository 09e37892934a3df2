/*
 * Shows an opponent's character as lit or unlit by swapping which of two child objects is active.
 * Unlocking has no separate look and simply shows the lit object.
 */
using UnityEngine;

namespace Garvotor.Fenix.ClassicMode.UnityDelivery.Views
{

    public class OpponentCharacter : BoardCharacter
    {

        [SerializeField] private GameObject off = null;
        [SerializeField] private GameObject on = null;

        public override void TurnOn()
        {
            on.SetActive(true);
            off.SetActive(false);
        }

        public override void TurnOff()
        {
            off.SetActive(true);
            on.SetActive(false);
        }

        public override void Unlock()
        {
            TurnOn();
        }
    }
}
