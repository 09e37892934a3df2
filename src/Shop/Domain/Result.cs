/*
 * Purchase confirmation outcomes: confirmed, already applied, an invalid or reused receipt, or an
 * unexpected error.
 */
namespace Garvotor.Fenix.Shop.Domain
{
    public enum Result
    {
        Confirmed,
        AlreadyApplied,
        InvalidReceipt,
        ReceiptUsedByOther,
        UnExpectedError
    }
}
