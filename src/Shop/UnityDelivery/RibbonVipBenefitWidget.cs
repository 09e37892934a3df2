/*
 * A ribbon that shows one VIP benefit value inside a localized text. Show fills in the parameter
 * before activating the object, and Hide only deactivates it.
 */
using Garvotor.UnityTranslationClient;
using UnityEngine;

namespace Garvotor.Fenix.Shop.UnityDelivery
{
    public class RibbonVipBenefitWidget : MonoBehaviour
    {
        [SerializeField] private ParameterizedLocalizedTextMeshPro benefitText;

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Show(string benefitParam)
        {
            // ShopBundleWidget passes the offer's Benefit as a string, for example "20".
            benefitText.RefreshByPosition(benefitParam);
            gameObject.SetActive(true);
        }
    }
}
