/*
 * Tracks another-chance uses through the Get, Use and Reset calls.
 */
namespace Garvotor.Fenix.Shared.Core
{
    public interface AnotherChanceUsesRepository
    {
        int Get();
        void Use();
        void Reset();
    }
}
