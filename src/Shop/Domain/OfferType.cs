/*
 * Offer labels, three of which are VIP variants.
 */
namespace Garvotor.Fenix.Shop.Domain{

public enum OfferType
{
	New,
	Sale,
	Recommended,
	VipPrice,
	VipExtraPowerUps,
	VipExtraGold
}
}
