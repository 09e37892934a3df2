/*
 * Adds nothing to SpinnerLoaderView; only its distinct type sets it apart.
 */
namespace Garvotor.Fenix.Loader.UnityDelivery
{
    public class ForegroundSpinnerLoaderView : SpinnerLoaderView
    {
    }
}
