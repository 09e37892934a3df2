/*
 * Notification type string constants; the one defined, FullRefill, has a value equal to its name.
 */
namespace Garvotor.Fenix.Notifications.Core.Domain
{
    public static class NotificationType
    {
        public const string FullRefill = "FullRefill";
    }
}
