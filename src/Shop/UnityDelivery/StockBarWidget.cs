/*
 * Holds the five text labels of the stock bar and sets each one from an integer count. The setters
 * are independent and may be called in any order.
 */
using TMPro;
using UnityEngine;

namespace Garvotor.Fenix.Shop.UnityDelivery
{
    public class StockBarWidget : MonoBehaviour {
        [SerializeField]
        private TextMeshProUGUI extraTimesAmountText;
        [SerializeField]
        private TextMeshProUGUI bombsAmountText;
        [SerializeField]
        private TextMeshProUGUI skipsAmountText;
        [SerializeField]
        private TextMeshProUGUI doubleGuessesAmountText;
        [SerializeField]
        private TextMeshProUGUI goldAmountText;

        /// <summary>
        /// Writes the count with int.ToString(), which adds no group separators. So 1500 shows as
        /// "1500", and a negative count keeps its minus sign.
        /// </summary>
        public void SetExtraTimes(int extratimes)
        {
            extraTimesAmountText.text = extratimes.ToString();
        }

        public void SetBombs(int bombs)
        {
            bombsAmountText.text = bombs.ToString();
        }

        public void SetSkips(int skips)
        {
            skipsAmountText.text = skips.ToString();
        }

        public void SetDoubleGuesses(int doubleguesses)
        {
            doubleGuessesAmountText.text = doubleguesses.ToString();
        }

        public void SetGold(int gold)
        {
            goldAmountText.text = gold.ToString();
        }
    }
}
