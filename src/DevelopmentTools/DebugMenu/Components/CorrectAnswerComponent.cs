/*
 * Debug toggle that reads and writes the show-correct-answer flag in DebugStorage.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.DevelopmentTools.DebugMenu.Components
{
	public class CorrectAnswerComponent : MonoBehaviour
	{
		[SerializeField] private Toggle correctAnswerToggle;

		private void Awake()
		{
			correctAnswerToggle.onValueChanged.AddListener(OnToggle);
		}

		/// <summary>
		/// Re-read on every enable so the toggle matches storage whenever the menu is shown.
		/// </summary>
		private void OnEnable()
		{
			RefreshToggle();
		}

		private void RefreshToggle()
		{
			correctAnswerToggle.isOn = DebugStorage.ShouldShowCorrectAnswer();
		}

		private void OnToggle(bool active)
		{
			DebugStorage.ToggleCorrectAnswer(active);
			RefreshToggle();
		}
	}
}
