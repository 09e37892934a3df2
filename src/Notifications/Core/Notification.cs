namespace Garvotor.Fenix.Notifications.Core
{
    /// <summary>
    /// A push notification received by the device, with the reason the server sent it and the
    /// game it is about.
    /// </summary>
    public class Notification
    {
        public Notification(NotificationReason reason, long gameId)
        {
            Reason = reason;
            GameId = gameId;
        }

        public NotificationReason Reason { get; }
        public long GameId { get; }
    }
}
