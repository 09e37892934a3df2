/*
 * Shop display contract. Six Display methods mirror the six ProductSkin values, and each takes a
 * product id and a price. Most also take an optional Offer. OnPurchase carries a string, and
 * OnShowMore is a plain event.
 */
using System;
using System.Collections.Generic;
using Garvotor.Fenix.Shop.Domain;
using Functional.Maybe;
using Garvotor.Translation;

namespace Garvotor.Fenix.Shop.Presentation{
	public interface ShopWidget{
		event Action<String> OnPurchase;
		void Show();
		void Hide();
		void Reset();
		void SetUp(Translator translator);
		void DisplayStandardBundle(
			string productId,
			string productName,
			string price,
			List<ProductItem> productItems,
			Maybe<Offer> maybeOffer
		);

		void DisplaySpecialBundle(
			string productId, 
			string productName, 
			string price, 
			List<ProductItem> productItems,
			Maybe<Offer> maybeOffer
		);
		/// <summary>
		/// Single-item entries take one ProductItem instead of a list.
		/// </summary>
		void DisplayStandardProduct(
			string productId, 
			string price, 
			ProductItem productItem,
			Maybe<Offer> maybeOffer
		);
		/// <summary>
		/// Unlike the other Display methods, this one takes no Offer and no item list; it takes a
		/// subscription duration and a trial flag instead.
		/// </summary>
		void DisplayVipPassProductOption(
			string productId,
			string productLocalizedPrice, 
			SubscriptionDuration duration, 
			bool trialPeriodAvailable);

		void DisplayVipBundle(
			string productId,
			string productName,
			string price,
			List<ProductItem> productItems,
			Maybe<Offer> maybeOffer);

		void DisplayVipProduct(
			string productId,
			string price,
			ProductItem productItem,
			Maybe<Offer> maybeOffer);
		event Action OnShowMore;
	}
}
