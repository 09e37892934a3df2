/*
 * Plays a click sound on each press of this object's button, using the serialized clip or, if none
 * is assigned, the default click sound.
 */
using UnityEngine;
using UnityEngine.UI;
using Functional.Maybe;

namespace Garvotor.Fenix.Shared.UnityDelivery {
    public class ButtonClickSound : MonoBehaviour {

        [SerializeField] private Button button;
        [SerializeField] private AudioClip audioClip;


        void Start () {
            // Overwrites the serialized button reference with the one on this object.
            button = GetComponent<Button> ();
            button.ToMaybe ().Do (btn => {
                button.onClick.AddListener(PlaySound);
            });
            audioClip.ToMaybe().DoWhenAbsent(() => {
                audioClip = UnityInfrastructureFactory.DefaultButtonClickSound();
            });
        }

        void PlaySound()
        {
            UnityInfrastructureFactory.SoundEffectsEmmiter().PlaySound(audioClip);
        }
        
    }
}
