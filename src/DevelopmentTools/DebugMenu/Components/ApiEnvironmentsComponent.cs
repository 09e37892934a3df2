/*
 * Debug-menu panel that switches the API endpoint the app talks to and keeps the microservice
 * panel in step. Each environment button maps to one endpoint string; clicking it calls the
 * matching ApiEnvironments method, sets the microservice mode on
 * MicroserviceEnvironmentsComponent, then re-highlights the buttons by reading the current
 * endpoint back. A custom endpoint takes two clicks: Custom only reveals the input field and its
 * confirm button, and the confirm button applies the trimmed text.
 */
using System;
using System.Collections.Generic;
using Garvotor.Fenix.Shared.Core.Factories;
using Garvotor.Fenix.Shared.Infrastructure;
using Functional.Maybe;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.DevelopmentTools.DebugMenu.Components
{
	public class ApiEnvironmentsComponent : MonoBehaviour
	{
		[SerializeField] private Button Production;
		[SerializeField] private Button Development;
		[SerializeField] private Button Proxy;
		[SerializeField] private Button FenixProxy;
		[SerializeField] private Button Custom;

		[SerializeField] private Text ProductionPreview;
		[SerializeField] private Text DevelopmentPreview;
		[SerializeField] private Text ProxyPreview;
		[SerializeField] private Text FenixProxyPreview;
		[SerializeField] private Text CustomPreview;

		[SerializeField] private TMPro.TMP_InputField CustomInput;
		[SerializeField] private Button SelectCustomInput;

		/// <summary>
		/// Green marks the button whose endpoint is active; white marks the rest.
		/// </summary>
		private readonly Color EnvironmentSelected = new Color(0, 1, 0);
		private readonly Color EnvironmentNotSelected = new Color(1, 1, 1);

		[SerializeField] private MicroserviceEnvironmentsComponent microserviceEnvironments;

		/// <summary>
		/// Keys are the four fixed endpoint strings; Custom has no entry because any other endpoint
		/// maps to it.
		/// </summary>
		private Dictionary<string, Button> apiEnvironmentToButton;
		private ApiEnvironments apiEnvironments;

		private void Awake()
		{
			apiEnvironments = InfrastructureFactory.ApiEnvironments();
			RelateApiEnvironmentsToButtons();
			InitializeEnvironmentPreviews();
			ToggleCustomInputControls(false);
			AddApiEnvironmentButtonListeners();

			// Set after InitializeEnvironmentPreviews, which empties the input; swapping the two
			// calls would lose this prefill.
			CustomInput.text = "http://proxy.example:4000/api/fenix";
			MarkAsSelectedButtonForCurrentApiEnvironment();
		}

		private void ToggleCustomInputControls(bool active)
		{
			CustomInput.gameObject.SetActive(active);
			SelectCustomInput.gameObject.SetActive(active);
		}

		private void InitializeEnvironmentPreviews()
		{
			ProductionPreview.text = "http://api.fenix.example/api";
			DevelopmentPreview.text = "http://dev.fenix.example/api";
			ProxyPreview.text = "http://proxy.example:4000/fenix/api";
			FenixProxyPreview.text = ApiEnvironments.FenixProxyEnvironment;
			CustomPreview.text = string.Empty;
			CustomInput.text = string.Empty;
		}

		private void RelateApiEnvironmentsToButtons()
		{
			apiEnvironmentToButton = new Dictionary<string, Button>
			                         {
				                         {"http://api.fenix.example/api", Production},
				                         {"http://dev.fenix.example/api", Development},
				                         {"http://proxy.example:4000/fenix/api", Proxy},
				                         {ApiEnvironments.FenixProxyEnvironment, FenixProxy}
			                         };
		}

		private void AddApiEnvironmentButtonListeners()
		{
			// Production and Development force the microservice mode to match, while Proxy, Fenix
			// proxy and Custom switch microservices to dev but leave them switchable.
			AddButtonListener(Production, () =>
			                              {
				                              apiEnvironments.UseProduction();
				                              microserviceEnvironments.SetForcedProd();
			                              });

			AddButtonListener(Development, () =>
			                               {
				                               apiEnvironments.UseDevelopment();
				                               microserviceEnvironments.SetForcedDev();
			                               });

			AddButtonListener(Proxy, () =>
			                         {
				                         apiEnvironments.UseProxy();
				                         microserviceEnvironments.SetTogglableDev();
			                         });

			AddButtonListener(FenixProxy, () =>
			                              {
				                              apiEnvironments.UseFenixProxy();
				                              microserviceEnvironments.SetTogglableDev();
			                              });

			AddButtonListener(Custom, () =>
			                          {
				                          // Only reveals the input; the endpoint changes when
				                          // SelectCustomInput is clicked.
				                          ToggleCustomInputControls(true);
				                          microserviceEnvironments.SetTogglableDev();
			                          });

			SelectCustomInput.onClick.AddListener(UseCustomEndpoint);
		}

		private void UseCustomEndpoint()
		{
			// Whitespace is trimmed before the value is stored and echoed into the custom preview.
			string customEndpoint = CustomInput.text.Trim();
			apiEnvironments.UseCustom(customEndpoint);
			CustomPreview.text = customEndpoint;
			ToggleCustomInputControls(false);
			MarkAsSelectedButtonForCurrentApiEnvironment();
		}

		/// <summary>
		/// Wraps each action so the highlight refresh runs after the environment has changed.
		/// </summary>
		private void AddButtonListener(Button button, Action action)
		{
			button.onClick.AddListener(() =>
			                           {
				                           action();
				                           MarkAsSelectedButtonForCurrentApiEnvironment();
			                           });
		}

		/// <summary>
		/// Clears every highlight, then marks the one button matching the endpoint ApiEnvironments
		/// now reports.
		/// </summary>
		private void MarkAsSelectedButtonForCurrentApiEnvironment()
		{
			ClearApiEnvironmentButtonsSelection();
			ButtonFor(apiEnvironments.EnvironmentEndpoint()).MarkAs(EnvironmentSelected);
		}

		private void ClearApiEnvironmentButtonsSelection()
		{
			foreach (var button in apiEnvironmentToButton.Values)
				button.MarkAs(EnvironmentNotSelected);
			// Custom sits outside the dictionary, so it is cleared separately.
			Custom.MarkAs(EnvironmentNotSelected);
		}


		/// <summary>
		/// An endpoint not among the four keys, such as a custom one, falls back to the Custom
		/// button.
		/// </summary>
		private Button ButtonFor(string apiEnvironment) => apiEnvironmentToButton.Lookup(apiEnvironment).OrElse(() => Custom);
	}

	internal static class ButtonExtension
	{
		/// <summary>
		/// Tints a button by setting the color of the Graphic component on its GameObject;
		/// MicroserviceEnvironmentsComponent uses it too.
		/// </summary>
		public static void MarkAs(this Button button, Color color) => button.GetComponent<Graphic>().color = color;
	}
}
