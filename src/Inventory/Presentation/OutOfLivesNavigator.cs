/*
 * Opens the teams screen and asks its presenter to show the item request view. Subscribing starts
 * the navigation, and its result is ignored.
 */
using Garvotor.Fenix.Shared.Presentation.Navigation;
using Garvotor.Fenix.Social.Presentation;
using UniRx;

namespace Garvotor.Fenix.Inventory.Presentation
{
	public class OutOfLivesNavigator
	{
		private readonly Navigator navigator;

		protected OutOfLivesNavigator()
		{
		}
		
		public OutOfLivesNavigator(Navigator navigator)
		{
			this.navigator = navigator;
		}

		public virtual void ShowItemRequestScreen()
		{
			navigator.Navigate<TeamsPresenter>(presenter => { presenter.PresentItemRequest(); }).Subscribe();
		}
	}
}
