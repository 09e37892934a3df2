/*
 * Debug page showing the logged-in user id and letting the tester store a fake A/B tag in
 * DebugStorage; the controls are disabled when no user id is available.
 */
using System;
using Garvotor.Fenix.DevelopmentTools.DebugMenu.Components;
using Functional.Maybe;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.DevelopmentTools.DebugMenu.Pages
{
	public class AbTestingPage : DebugPage
	{
		public override string PageName { get { return "A/B testing"; } }

		[SerializeField] private Text UserId;
		[SerializeField] private Toggle useFakeTag;
		[SerializeField] private InputField fakeTag;

		private Func<Maybe<long>> currentUserId;

		private void Awake()
		{
			useFakeTag.onValueChanged.AddListener(ToggleUseFakeTag);
			fakeTag.onEndEdit.AddListener(UpdateTag);
		}

		public void Setup(Func<Maybe<long>> currentUserId)
		{
			this.currentUserId = currentUserId;
		}

		/// <summary>
		/// Requires Setup first, which DebugMenu.Setup does before selecting a page.
		/// </summary>
		public override void OnOpen()
		{
			currentUserId.Invoke()
			             .Do(RefreshWithUser)
			             .DoWhenAbsent(RefreshWithoutUser);
            
            bool isUsingFakeTag = DebugStorage.UsingFakeTag();
            // Setting isOn fires ToggleUseFakeTag only when the value changes, writing the same
            // stored value back.
            useFakeTag.isOn = isUsingFakeTag;
            
            // With the fake tag off, the field keeps whatever text it held before.
            if(isUsingFakeTag)
                DebugStorage.GetFakeTag()
                            .Do(oldTag => fakeTag.text = oldTag);
        }
		
		private void ToggleUseFakeTag(bool usingFakeTag) => DebugStorage.UseFakeTag(usingFakeTag);
		
		private void UpdateTag(string fakeTagValue)
		{
			// Edits made while the fake tag is off are not stored.
			if (useFakeTag.isOn)
				DebugStorage.SetFakeTag(fakeTagValue);
		}
		
		private void RefreshWithUser(long userId)
		{
			UserId.text = $"UserId: {userId}";

			useFakeTag.interactable = true;
			fakeTag.interactable = true;
		}

		private void RefreshWithoutUser()
		{
			UserId.text = "Not logged in";

			useFakeTag.interactable = false;
			fakeTag.interactable = false;
		}
		
	}
}
