/*
 * Mutes or unmutes all game audio through Unity's global AudioListener volume.
 */
using UnityEngine;

namespace Garvotor.Fenix.PlayerSettings.UnityDelivery
{
    public class AudioToggler
    {
        public virtual void Toggle(bool active)
        {
            AudioListener.volume = active ? 1f : 0f;
        }
    }
}
