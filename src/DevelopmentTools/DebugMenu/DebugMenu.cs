/*
 * Debug overlay opened by a toggle button, showing user id and build version and hosting DebugPage
 * objects picked through a dropdown. Awake wires buttons and pages and starts hidden; Setup must
 * follow before the panel is toggled, since it supplies the user id provider, landing navigation
 * and project address. Resetting the session logs out when a player id exists, then clears local
 * repositories and returns to landing.
 */
using System;
using Garvotor.Fenix.DevelopmentTools.DebugMenu.Pages;
using Garvotor.Fenix.Shared.Core.Factories;
using Garvotor.Fenix.Shared.UnityDelivery;
using Functional.Maybe;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.DevelopmentTools.DebugMenu
{
	public class DebugMenu : MonoBehaviour
	{
		[SerializeField] private Button toggle;
		[SerializeField] private GameObject Menu;
		[SerializeField] private Text UserId;
		[SerializeField] private Text Version;
		[SerializeField] private Button ResetSessionButton;
		[SerializeField] private Button ResetTutorialButton;
		[SerializeField] private Dropdown PageSelector;
		[SerializeField] private DebugPage[] Pages;

		private TextAsset versionNumberAsset;
		private string fullNewIssueLink;
		private string gitlabProjectAddress;
		private Action navigateToLanding;
		private Func<Maybe<long>> currentUserId;

		private void Awake()
		{
			// Resources.Load returns null when the asset is missing; ReloadVersion handles that
			// case.
			versionNumberAsset = Resources.Load<TextAsset>("VersionName");
			toggle.onClick.AddListener(TogglePanel);

			PageSelector.onValueChanged.AddListener(OnPageSelected);
			ResetSessionButton.onClick.AddListener(ResetCurrentSession);
			ResetTutorialButton.onClick.AddListener(ResetTutorial);

			// One option per page in array order, so a dropdown index is also an index into Pages.
			foreach (var page in Pages)
			{
				page.OnClose += Close;
				PageSelector.options.Add(new Dropdown.OptionData(page.PageName));
			}

			ToggleDebugPanel(false);
			ShowToggle();
		}

		public void Setup(string gitlabProjectAddress, Action navigateToLanding, Func<Maybe<long>> currentUserId)
		{
			this.gitlabProjectAddress = gitlabProjectAddress;
			this.navigateToLanding = navigateToLanding;
			this.currentUserId = currentUserId;

			// The true argument includes inactive children, since the menu was hidden in Awake.
			GetComponentInChildren<AbTestingPage>(true).Setup(currentUserId);
			// Refreshes the label for options added in Awake, then activates the selected page.
			PageSelector.RefreshShownValue();
			OnPageSelected(PageSelector.value);
		}

		private void ShowToggle()
		{
			toggle.gameObject.SetActive(true);
		}

		private void TogglePanel()
		{
			ReloadVersion();
			ReloadUserId();
			ToggleDebugPanel(!Menu.activeSelf);
		}

		private void ReloadUserId()
		{
			currentUserId.Invoke()
			             .Do(id => UserId.text = $"UserId: {id}")
			             .DoWhenAbsent(() => UserId.text = string.Empty);
		}

		private void ReloadVersion()
		{
			if (versionNumberAsset == null)
			{
				Version.text = "Version: N/A";
				 return;
			}

			var versionName = versionNumberAsset.text;
			// The pipeline number is the text between the first dot and the next dash: "A.B-C"
			// gives "B"; a name with no dot throws IndexOutOfRangeException.
			var pipelineNumber = versionName.Split('.')[1].Split('-')[0];

			Version.text = "Version: " + versionName;
			fullNewIssueLink = gitlabProjectAddress + "/issues/new?" +
			                   "issue[title]=" + WWW.EscapeURL(GetIssueTitle(pipelineNumber)) +
			                   "&" + "issue[description]=" + WWW.EscapeURL(GetIssueDescription(pipelineNumber));
		}

		private void ToggleDebugPanel(bool toggle)
		{
			Menu.SetActive(toggle);

			// Reopening reruns OnPageSelected so the visible page reloads its data.
			if (toggle)
				OnPageSelected(PageSelector.value);
		}

		private void OnPageSelected(int pageIndex)
		{
			for (var i = 0; i < Pages.Length; i++)
			{
				Pages[i].gameObject.SetActive(i == pageIndex);
				// Every page gets OnOpen, active or not; only Pages[pageIndex] stays visible.
				Pages[i].OnOpen();
			}
		}

		private void ResetCurrentSession()
		{
			InfrastructureFactory
				.PlayerDetails()
				.GetId()
				.Do(id =>
				    {
					    // Local data is cleaned on a logout value or on an error, so a failed
					    // logout still resets the session.
					    InfrastructureFactory.AuthenticationGateway()
					                         .LogOut(InfrastructureFactory.PushNotifications().GetRegistrationData())
					                         .Subscribe(
						                         _ => CleanData(),
						                         _ => CleanData());
				    }).DoWhenAbsent(CleanData);
		}

		private void ResetTutorial()
		{
			UnityInfrastructureFactory.TutorialRepository().Reset();
		}

		/// <summary>
		/// Clears player, streak-mode, battle-rules and tutorial data, closes the panel, then calls
		/// the navigation callback from Setup.
		/// </summary>
		private void CleanData()
		{
			InfrastructureFactory.PlayerDetails().Reset();
			InfrastructureFactory.StreakModeRepository().Reset();
			InfrastructureFactory.BattleRulesRepository().Reset();
			ResetTutorial();
			Close();
			navigateToLanding();
		}

		private void Close()
		{
			ToggleDebugPanel(false);
		}

		private void OnReportIssueClick()
		{
			// Uses the link last built by ReloadVersion.
			Application.OpenURL(fullNewIssueLink);
		}

		private string GetIssueTitle(string pipelineNumber)
		{
			return string.Empty;
		}

		private string GetIssueDescription(string pipelineNumber)
		{
			// Links the issue to the build pipeline under the project address from Setup.
			var buildPipeline = gitlabProjectAddress + "/pipelines/" + pipelineNumber;

			// Ends with a /label line tagging the issue InAppReport and a separator before free
			// text.
			var issueDescription =
				"- Application: " + Application.identifier + "\n" +
				"- Version: " + Application.version+ " (Unity: "+Application.unityVersion+")\n" +
                "- Build pipeline: " + buildPipeline + "\n" +
				"- OS: " + SystemInfo.operatingSystem + "\n" +
				"- Device: " + SystemInfo.deviceModel + "\n" +
				"/label ~InAppReport\n" +
				"--------------------------\n" +
				"\n";
			return issueDescription;
		}
	}
}
