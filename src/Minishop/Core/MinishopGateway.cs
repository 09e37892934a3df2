/*
 * Trades a given currency and emits the resulting inventory as an observable.
 */
using Garvotor.Fenix.Inventory.Core.Domain;
using UniRx;

namespace Garvotor.Fenix.Minishop.Core{

	public interface MinishopGateway
	{
		IObservable<Inventory.Core.Actions.Messages.Inventory> TradeCurrency(Currency currency);
	}

}
