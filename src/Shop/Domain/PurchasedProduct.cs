/*
 * Wraps the server's verdict on a purchase. Confirmed makes IsConfirmed true, AlreadyApplied and
 * ReceiptUsedByOther make IsAlreadyApplied true, and any other result makes both false.
 */
namespace Garvotor.Fenix.Shop.Domain
{
    public class PurchasedProduct
    {
        public PurchasedProduct(Result result)
        {
            Result = result;
        }

        public Result Result { get; private set; }

        public virtual bool IsConfirmed()
        {
            return Result == Result.Confirmed;
        }

        public virtual bool IsAlreadyApplied()
        {
            return Result == Result.AlreadyApplied || Result == Result.ReceiptUsedByOther;
        }
    }
}
