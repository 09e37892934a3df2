/*
 * Debug page listing each feature toggle with its on or off state, reloaded from
 * FirebaseFeatureFactory every time the page opens.
 */
using System.Collections.Generic;
using Garvotor.Fenix.Shared.Core.Factories;
using Garvotor.Fenix.Shared.Core.Service;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.DevelopmentTools.DebugMenu.Pages
{
	public class FeatureTogglesPage : DebugPage
	{
        [SerializeField] private Text isDev;

		[SerializeField] private Text toggleValues;
		[SerializeField] private Text toggleKeys;
		
		private FeatureToggleService featureToggleService;
		private List<string> keys;

		public override string PageName { get { return "Feature Toggles"; } }

		public override void OnOpen()
		{
			featureToggleService = FirebaseFeatureFactory.FeatureToggleService();
			keys = FirebaseFeatureFactory.GetTogglesKeys();

            isDev.text = ClientEnviroment.IsDev() ? "Dev" : "Prod";
            
			RefreshToggles();
		}

		private void RefreshToggles()
		{
			toggleKeys.text = string.Empty;
			toggleValues.text = string.Empty;
			// Keys and states go into two Text columns, one line each, so rows line up; keys a and
			// b with only a enabled give a green On then a red Off.
			foreach (var toggleName in keys)
			{
				toggleKeys.text += $"{toggleName}\n";
				toggleValues.text += featureToggleService.IsEnabled(toggleName) ? $"<color=#00FF00FF>On</color>\n" : $"<color=#FF0000FF>Off</color>\n";
			}
		}
	}
}
