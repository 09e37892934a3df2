/*
 * Relays each clip given to PlaySound to the current subscribers of PlaySoundEffect; the Subject
 * keeps no history for later ones.
 */
using UniRx;
using UnityEngine;

namespace Garvotor.Fenix.Shared.UnityDelivery
{
    public class SoundEffectsEmmiter
    {
        private readonly ISubject<AudioClip> eventEmitter = new Subject<AudioClip>();

        public IObservable<AudioClip> PlaySoundEffect => eventEmitter;

        public void PlaySound(AudioClip soundEffect)
        {
            eventEmitter.OnNext(soundEffect);
        }
    }
}
