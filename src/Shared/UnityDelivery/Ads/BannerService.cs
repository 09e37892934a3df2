/*
 * Banner ad control: request, show and hide.
 */
namespace Garvotor.Fenix.Shared.UnityDelivery.Ads{

	public interface BannerService{
		void Request();
		void Show();
		void Hide();		
	}

}
