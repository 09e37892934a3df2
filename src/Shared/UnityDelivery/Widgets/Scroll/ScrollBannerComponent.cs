/*
 * Stretches a header banner as a RecyclerScrollRectFenix is pulled or scrolled. Configure, called
 * after the scroll is assigned in the inspector or by SetScroll, caches the banner height, the
 * inner image offsets and the scrollbar height, then listens to scroll changes. While the content
 * offset is below scrollPositionLimit, the banner height, the scrollbar top and the inner image
 * offsets follow that offset. An overlay image's alpha follows offset / limit, and above the limit
 * the overlay is opaque. ResetBanner restores the cached layout with alpha 0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Shared.UnityDelivery.Widgets.Scroll
{
    public class ScrollBannerComponent : MonoBehaviour
    {
        public float scrollPositionLimit;
        public RectTransform banner;
        public RectTransform innerImageRect;
        public Image innerImageToFade;
        public RecyclerScrollRectFenix RecyclerScroll;
        public RectTransform scrollBar;
        public float verticalStrechStrenght = 1f;
        public float horizontalStrechStrenght = 1f;

        private float bannerCachedSizeY;
        private float scrollBarChachedSizeY;
        private Vector2 innerImageRectMinOffset;
        private Vector2 innerImageRectMaxOffset;

        public void Configure ()
        {
            if (RecyclerScroll == null)
                throw new UnityException("No scroll added on the inspector. Add a ScrollRect object to " + gameObject.name);
            RecyclerScroll.onValueChanged.AddListener(OnScrollValueChange);
            bannerCachedSizeY = banner.sizeDelta.y;
            innerImageRectMaxOffset = innerImageRect.offsetMax;
            innerImageRectMinOffset = innerImageRect.offsetMin;
            if (scrollBar != null)
                scrollBarChachedSizeY = scrollBar.sizeDelta.y;
        }

        public void ResetBanner()
        {
            banner.sizeDelta = new Vector2(banner.sizeDelta.x, bannerCachedSizeY);
            innerImageRect.offsetMax = innerImageRectMaxOffset;
            innerImageRect.offsetMin = innerImageRectMinOffset;
            FadeImage(0f);
        }

        /// <summary>
        /// Call before Configure so the scrollbar's height is cached; a scroll without a vertical
        /// scrollbar keeps any earlier scrollBar.
        /// </summary>
        public void SetScroll(RecyclerScrollRectFenix recyclerScroll)
        {
            RecyclerScroll = recyclerScroll;
            if (recyclerScroll.verticalScrollbar != null)
            {
                scrollBar = recyclerScroll.verticalScrollbar.GetComponent<RectTransform>();
            }
        }

        private void OnScrollValueChange(Vector2 vec)
        {
            // Covers pulling down past the top (negative y) as well as scrolling up to the limit.
            if (RecyclerScroll.content.anchoredPosition.y < 0 || RecyclerScroll.content.anchoredPosition.y < scrollPositionLimit)
            {
                var bannerInfo = RecyclerScroll.content.anchoredPosition;
                // Banner height is cachedHeight - y, e.g. cached 300 pulled to y = -50 gives 350,
                // and scrolled to y = 40 gives 260.
                banner.sizeDelta = new Vector2(banner.sizeDelta.x, bannerCachedSizeY - bannerInfo.y);
                if (scrollBar != null)
                {
                    scrollBar.offsetMax = new Vector2(scrollBar.anchoredPosition.x, scrollBarChachedSizeY + bannerInfo.y);
                }
                // Max and min offsets move in opposite directions, so pulling down grows the image
                // by |y| on each side before the strength factors scale the result.
                innerImageRect.offsetMax = new Vector2((innerImageRectMaxOffset.x - bannerInfo.y) * horizontalStrechStrenght, (innerImageRectMaxOffset.y - bannerInfo.y) * verticalStrechStrenght);
                innerImageRect.offsetMin = new Vector2((innerImageRectMinOffset.x + bannerInfo.y) * horizontalStrechStrenght, (innerImageRectMinOffset.y + bannerInfo.y) * verticalStrechStrenght);
                // Alpha is y / limit, e.g. limit 200 and y 100 give 0.5; at rest y = 0 gives 0.
                var percent = bannerInfo.y / scrollPositionLimit;
                FadeImage(percent);
            }
            else
            {
                FadeImage(1);
            }
        }

        private void FadeImage(float percent)
        {
            innerImageToFade.color = new Color(innerImageToFade.color.r, innerImageToFade.color.g, innerImageToFade.color.b, percent);
        }
    }
}
