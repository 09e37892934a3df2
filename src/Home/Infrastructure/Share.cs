/*
 * A single operation that shares a plain text message.
 */
namespace Garvotor.Fenix.Home.Infrastructure
{
    public interface Share
    {
        void Text(string message);
    }
}
