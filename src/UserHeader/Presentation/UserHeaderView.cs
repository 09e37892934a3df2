/*
 * User header view that provides the profile and lives counter widgets, shows or hides the header,
 * sets gold, and toggles banner space.
 */
using Garvotor.Fenix.Home.UnityDelivery.Widgets;
using Garvotor.Fenix.Inventory.Core.Presentation;

namespace Garvotor.Fenix.UserHeader.Presentation{	
	public interface UserHeaderView
  	{
		UserProfileWidget GetUserLevelWidget();
		LivesCounterWidget GetLivesCounterWidget();
		void Hide();
		void Show();
		void SetGold(int gold);
        void ToggleBannerSpace(bool isActive);
  	}
}
