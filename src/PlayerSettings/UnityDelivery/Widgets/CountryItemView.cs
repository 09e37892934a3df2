/*
 * A single country row in the selector pop-up. Show sets its name, flag and code, and adds a click
 * handler that reports the code and name to the caller and then marks this row. The row counts as
 * selected exactly while its check-mark object is active.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.PlayerSettings.UnityDelivery.Widgets
{
	public class CountryItemView : MonoBehaviour
	{
		[SerializeField] TextMeshProUGUI name;
		[SerializeField] Image flag;
		[SerializeField] GameObject selectedFlag;
		[SerializeField] Button button;
		public string Code { get; private set; }

		public void Show(string name, Sprite flag, string code, Action<string, string> onChangeCountry, bool isUserCountry = false)
		{
			this.name.text = name;
			this.flag.sprite = flag;
			selectedFlag.SetActive(isUserCountry);
			Code = code;
			button.onClick.AddListener(() => {
				onChangeCountry(code, name);
				// Set after the callback, so the view's uncheck of selected rows during that
				// callback does not clear the new selection.
				selectedFlag.SetActive(true);
			});
			gameObject.SetActive(true);
		}

        public void UnCheckSelectedCountry()
        {
            selectedFlag.SetActive(false);
        }

		public bool IsSelectedCountry()
		{
			return selectedFlag.activeSelf;
		}

        public void SelectCountry()
        {
			selectedFlag.SetActive(true);
        }
	}
}
