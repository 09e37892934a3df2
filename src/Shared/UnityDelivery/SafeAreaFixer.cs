/*
 * Fits a RectTransform that fills its parent into a safe area computed from the screen size. Awake
 * computes normalized anchors once, and Start applies them only if the safe rect differs from the
 * full screen, which here happens only when IPhoneXUtils matches the screen. The safe rect's y
 * counts from the top, so Init flips the y anchors into Unity's bottom-up anchor space.
 */
using UnityEngine;

namespace Garvotor.Fenix.Shared.UnityDelivery
{
    [RequireComponent(typeof(RectTransform))]
    public class SafeAreaFixer : MonoBehaviour
    {
        public bool ignoreSafeAreaBottom;
        public bool ignoreSafeAreaTop;
        private RectTransform rectTransform;
        private bool initialized;

        private Rect screenRect;
        private Rect safeScreenRect;
        private Vector2 safeAreaAnchorMin;
        private Vector2 safeAreaAnchorMax;

        public void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
            Init();
        }

        public void Start()
        {
            if (screenRect != safeScreenRect && IsFillParent())
            {
                rectTransform.anchorMin = safeAreaAnchorMin;
                rectTransform.anchorMax = safeAreaAnchorMax;
            }
        }

        private bool IsFillParent()
        {
            return rectTransform.anchorMin == Vector2.zero && rectTransform.anchorMax == Vector2.one;
        }

        private void Init()
        {
            if (initialized)
            {
                return;
            }

            initialized = true;

            screenRect = new Rect(0, 0, Screen.width, Screen.height);
            safeScreenRect = screenRect;

            if (IPhoneXUtils.IsIphoneX())
            {
                if (IPhoneXUtils.IsOrientationPortrait())
                {
                    // 2436 - 170 gives 2266, the same value as SafeHeight.
                    safeScreenRect = new Rect(0, IPhoneXUtils.SafeTop, Screen.width, IPhoneXUtils.Height - 170);
                }
                else
                {
                    safeScreenRect = new Rect(IPhoneXUtils.SafeTop, 0, IPhoneXUtils.Height - 170, Screen.height);
                }
            }

            Vector2 anchorMin = safeScreenRect.position;
            Vector2 anchorMax = safeScreenRect.position + safeScreenRect.size;

            anchorMin.x /= screenRect.width;
            anchorMin.y /= screenRect.height;
            anchorMax.x /= screenRect.width;
            anchorMax.y /= screenRect.height;

            if (ignoreSafeAreaBottom)
            {
                anchorMax.y = 1;
            }

            if (ignoreSafeAreaTop)
            {
                anchorMin.y = 0;
            }

            // Worked example, portrait 1125x2436: the y anchors start as 120/2436 ≈ 0.049 and
            // 2386/2436 ≈ 0.979. Swapping them and taking 1 - y gives min ≈ 0.021 and max ≈ 0.951,
            // leaving 50 px at the bottom and 120 px at the top. The ignore flags are applied
            // before this flip, so ignoreSafeAreaBottom's anchorMax.y = 1 ends up as anchorMin.y =
            // 0.
            float swapAnchorY = anchorMin.y;
            anchorMin.y = anchorMax.y;
            anchorMax.y = swapAnchorY;

            anchorMin.y = 1 - anchorMin.y;
            anchorMax.y = 1 - anchorMax.y;

            safeAreaAnchorMin = anchorMin;
            safeAreaAnchorMax = anchorMax;
        }
    }
}
