/*
 * Instantiates a VFX prefab as a child on first use and shows or hides it by toggling that copy.
 * With autoplay set, enabling the component replays the effect; otherwise enabling hides it.
 * Disabling always hides it.
 */
using UnityEngine;

namespace Garvotor.Fenix.Shared.UnityDelivery.VideoFx
{
    public class SimpleVfx: MonoBehaviour
    {
        [SerializeField] private GameObject vfxPrefab;
        [SerializeField] private bool autoplay;
        
        private bool initialized;
        private GameObject instance;

        private void Awake()
        {
            Init();
        }

        private void Init()
        {
            if (initialized)
                return;

            instance = Instantiate(vfxPrefab);
            instance.transform.SetParent(transform, false);
            initialized = true;
        }

        private void OnEnable()
        {
            if(autoplay)
                Show();
            else
                Hide();
        }

        private void OnDisable()
        {
            Hide();
        }

        public void Show()
        {
            Init();
            // Off-then-on restarts the copy even if it is already active, so repeated Show calls
            // replay the effect.
            instance.SetActive(false);
            instance.SetActive(true);
        }

        public void Hide()
        {
            Init();
            instance.SetActive(false);
        }
    }
}
