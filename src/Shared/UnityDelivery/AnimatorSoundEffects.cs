/*
 * Plays the serialized clip at the given index through the shared sound effects emitter;
 * out-of-range indices throw.
 */
using UnityEngine;

namespace Garvotor.Fenix.Shared.UnityDelivery
{
    public class AnimatorSoundEffects : MonoBehaviour
    {

        [SerializeField]
        private AudioClip[] audios;
        
        public void Play(int index)
        {
            UnityInfrastructureFactory.SoundEffectsEmmiter().PlaySound(audios[index]);

        }


    }
}
