/*
 * Relays each string passed to OnEvent onto an Rx stream. AnimatorVfx looks this component up on
 * its animator to forward those strings.
 */
using UniRx;
using UnityEngine;

namespace Garvotor.Fenix.Shared.UnityDelivery.VideoFx
{
    public class AnimatorEventHandler : MonoBehaviour
    {
        private readonly ISubject<string> eventEmitter = new Subject<string>();

        public IObservable<string> events => eventEmitter;

        public void OnEvent(string anEvent)
        {
            eventEmitter.OnNext(anEvent);
        }
    }
}
