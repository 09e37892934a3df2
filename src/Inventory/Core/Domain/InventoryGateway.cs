/*
 * Reads the inventory as an observable, and pays to refill lives with a given config, signalling
 * completion through Unit.
 */
using Garvotor.Fenix.Inventory.Core.Actions.Messages;
using Garvotor.Fenix.AppSettings.Core.Domain;
using UniRx;
namespace Garvotor.Fenix.Inventory.Core.Domain{
	
	public interface InventoryGateway
	{
		IObservable<Actions.Messages.Inventory> GetInventory();
		IObservable<Unit> PayToRefillLives(PayToRefillLivesConfig payToRefillLives);
	}
	
}
