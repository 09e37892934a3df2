/*
 * Shop popup whose Show takes a flag for the not-enough-gold title, defaulting to true, and which
 * builds a ShopWidget.
 */
namespace Garvotor.Fenix.Shop.Presentation{
	public interface ShopPopupView{
		void Show(bool showNotEnoughGoldTitle = true);
		void Hide();
		ShopWidget GenerateShop();
	}
}
