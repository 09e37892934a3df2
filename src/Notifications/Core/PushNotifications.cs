/*
 * Push notification contract. Register emits a string asynchronously, while GetRegistrationData
 * returns a Maybe synchronously. Tapped and foreground notifications arrive as separate streams,
 * and NotificationReason lists the reason values, ending in Other.
 */
using System;
using UniRx;
using Functional.Maybe;

namespace Garvotor.Fenix.Notifications.Core
{
	public interface PushNotifications
	{
		IObservable<string> Register();
		Maybe<string> GetRegistrationData();
		IObservable<Notification> TappedNotifications();
		IObservable<Notification> ForegroundNotifications();
	}

	public enum NotificationReason
	{
		NewGame,
		YourTurn,
		YouWin,
		YouLost,
		OpponentRejected,
		GameExpired,
		GameNearlyExpired,
		OpponentResigned,
		Other
	}
}
