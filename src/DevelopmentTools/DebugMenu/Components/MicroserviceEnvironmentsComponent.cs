/*
 * Debug panel choosing between dev and prod microservices through ApiEnvironments. In forced mode,
 * set by ApiEnvironmentsComponent for Production and Development, only a label is shown; in
 * switchable mode the Prod and Dev buttons appear with the active one in green. Every setter
 * writes the flag and redraws.
 */
using Garvotor.Fenix.Shared.Core.Factories;
using Garvotor.Fenix.Shared.Infrastructure;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.DevelopmentTools.DebugMenu.Components
{
	public class MicroserviceEnvironmentsComponent : MonoBehaviour
	{
		[SerializeField] private Button ProdButton;
		[SerializeField] private Button DevButton;
		[SerializeField] private Text ForceText;
		[SerializeField] private GameObject EndpointsChangeWarning;
		[SerializeField] private Image DebugIcon;

		private readonly Color EnvironmentSelected = new Color(0, 1, 0);
		private readonly Color EnvironmentNotSelected = new Color(1, 1, 1);

		private ApiEnvironments apiEnvironments;
		/// <summary>
		/// Starts true, so the buttons stay hidden until a switchable mode is chosen.
		/// </summary>
		private bool forced = true;

		private void Awake()
		{
			EndpointsChangeWarning.SetActive(false);
			apiEnvironments = InfrastructureFactory.ApiEnvironments();
			RefreshCurrentEnvironment();

			ProdButton.onClick.AddListener(SetTogglableProd);
			DevButton.onClick.AddListener(SetTogglableDev);
		}

		private void RefreshCurrentEnvironment()
		{
			ForceText.gameObject.SetActive(forced);
			ProdButton.gameObject.SetActive(!forced);
			DevButton.gameObject.SetActive(!forced);

			// Label and button colors both follow the stored dev flag, not the forced field.
			ForceText.text = "Forced to " + (apiEnvironments.ShouldUseDevMicroservices() ? "Dev" : "Prod");
			ProdButton.MarkAs(apiEnvironments.ShouldUseDevMicroservices() ? EnvironmentNotSelected : EnvironmentSelected);
			DevButton.MarkAs(apiEnvironments.ShouldUseDevMicroservices() ? EnvironmentSelected : EnvironmentNotSelected);
		}

		public void SetTogglableProd()
		{
			// The warning appears only when the flag actually flips, here from dev to prod;
			// setting the current value again shows nothing.
			if (apiEnvironments.ShouldUseDevMicroservices())
				ShowWarning();
			forced = false;
			apiEnvironments.ToggleDevMicroservices(false);
			RefreshCurrentEnvironment();
		}

		public void SetTogglableDev()
		{
			if (!apiEnvironments.ShouldUseDevMicroservices())
				ShowWarning();
			forced = false;
			apiEnvironments.ToggleDevMicroservices(true);
			RefreshCurrentEnvironment();
		}

		public void SetForcedProd()
		{
			if (apiEnvironments.ShouldUseDevMicroservices())
				ShowWarning();
			forced = true;
			apiEnvironments.ToggleDevMicroservices(false);
			RefreshCurrentEnvironment();
		}

		public void SetForcedDev()
		{
			if (!apiEnvironments.ShouldUseDevMicroservices())
				ShowWarning();
			forced = true;
			apiEnvironments.ToggleDevMicroservices(true);
			RefreshCurrentEnvironment();
		}

		/// <summary>
		/// Once shown, the warning stays until the next Awake hides it, and the icon stays red.
		/// </summary>
		private void ShowWarning()
		{
			EndpointsChangeWarning.SetActive(true);
			DebugIcon.color = Color.red;
		}
	}
}
