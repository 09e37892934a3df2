/*
 * Abstract board character that subclasses turn on, turn off and unlock.
 */
using UnityEngine;

namespace Garvotor.Fenix.ClassicMode.UnityDelivery.Views {
    public abstract class BoardCharacter : MonoBehaviour {

        public abstract void TurnOn();

        public abstract void TurnOff();

        public abstract void Unlock();

    }
}
