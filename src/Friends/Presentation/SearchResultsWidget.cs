/*
 * Shows user profiles under a Header section, friends or other users, and raises OnPlay with the
 * chosen profile.
 */
using System;
using System.Collections.Generic;
using Garvotor.Fenix.Friends.Core.Domain;
using Garvotor.Fenix.Friends.UnityDelivery;
using Garvotor.Fenix.Shared.Core;

namespace Garvotor.Fenix.Friends.Presentation
{
	public interface SearchResultsWidget
	{
        event Action<UserProfile> OnPlay;
		void ShowUsersWithHeader(List<UserProfile> profiles, Header header);
        void Show();
		void Hide();
	}
}
