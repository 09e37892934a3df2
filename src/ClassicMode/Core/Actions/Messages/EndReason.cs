/*
 * Ways a classic game can end, such as expiry, rejection, resignation or a final duel.
 */
namespace Garvotor.Fenix.ClassicMode.Core.Actions.Messages
{
    public enum EndReason
    {
        NORMAL,
        EXPIRED,
        REJECTED,
        RESIGNED,
        FINAL_DUEL
    }
}
