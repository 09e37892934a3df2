/*
 * Declares one asynchronous call that takes whether the user is new and emits an ABTestingUser.
 */
using Garvotor.Fenix.ABTesting.Core.Actions.Messages;
using UniRx;

namespace Garvotor.Fenix.ABTesting.Core.Domain
{
	public interface ABTestingGateway
	{
		IObservable<ABTestingUser> PostulateUser(bool isNewUser);
	}
}
