/*
 * Full shop screen: show, hide, build a ShopWidget, and update a stock bar of five amounts.
 */
namespace Garvotor.Fenix.Shop.Presentation{
	public interface ShopScreenView{
		void Show();
		void Hide();
		ShopWidget GenerateShop();
		void UpdateStockBar(int extratimes, int bombs, int skips, int doubleguesses, int gold);
	}
}
