/*
 * Declares the social panel and its user items. The panel shows optional invite and Facebook
 * buttons, creates the requested number of items, exposes the link-account widget and raises
 * ShareApp. Each item shows a profile and raises OnClick with it.
 */
using System;
using System.Collections.Generic;
using Garvotor.Fenix.Authentication.Presentation;
using Garvotor.Fenix.Shared.Core;

namespace Garvotor.Fenix.Home.Presentation
{
	public interface SocialWidget
	{
		void Show(bool showInvitesButton, bool showFacebookButton);
		List<SocialWidgetItem> InstantiateUserItems(int count);
		LinkAccountWidgetView GetLinkAccountWidget();
		event Action ShareApp;
	}


	public interface SocialWidgetItem
	{
		event Action<UserProfile> OnClick;
		void Show(UserProfile profile);
		void Hide();
	}
}
