/*
 * Section labels for search results: friends or other users.
 */
namespace Garvotor.Fenix.Friends.UnityDelivery
{
	public enum Header
	{
		Friends,
		Other
	}
}
