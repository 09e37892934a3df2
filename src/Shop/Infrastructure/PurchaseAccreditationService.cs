using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Shop.Domain;

namespace Garvotor.Fenix.Shop.Infrastructure
{
    /// <summary>
    /// Grants the items of a purchase the server confirmed. AddCurrency is set after construction,
    /// once the action provider has built it.
    /// </summary>
    public class PurchaseAccreditationService
    {
        private AddCurrency addCurrency;

        public void SetAddCurrency(AddCurrency addCurrency)
        {
            this.addCurrency = addCurrency;
        }

        public virtual void Accredit(ProductDetails product)
        {
            product.Items.ForEach(item => addCurrency.Execute(item.Product, item.Amount, AddCurrency.Concept.Shop));
        }
    }
}
