/*
 * Debug toggle for the tutorial-enabled flag in TutorialStorage that flags when a change was made.
 */
using Garvotor.Fenix.Tutorial;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.DevelopmentTools.DebugMenu.Components
{
	public class TutorialComponent : MonoBehaviour
	{
		[SerializeField] private Toggle tutorialToggle;
		[SerializeField] private GameObject ChangeWarning;
		[SerializeField] private Image DebugIcon;

		private void Awake()
		{
			var debugIconColor = DebugIcon.color;
			RefreshToggle();
			ChangeWarning.SetActive(false);

			tutorialToggle.onValueChanged.AddListener(OnToggle);
			DebugIcon.color = debugIconColor;
		}

		private void RefreshToggle()
		{
			tutorialToggle.isOn = TutorialStorage.TutorialEnabled();
		}

		/// <summary>
		/// Stores the choice, re-reads it into the toggle, then shows the change warning and turns
		/// the debug icon red.
		/// </summary>
		private void OnToggle(bool active)
		{
			TutorialStorage.ToggleTutorial(active);
			RefreshToggle();

			ChangeWarning.SetActive(tutorialToggle.enabled);
			DebugIcon.color = Color.red;
		}
	}
}
