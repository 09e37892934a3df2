/*
 * Reads the streak count of the stored game. Game raises this count by one for each correct guess
 * and never lowers it.
 */
namespace Garvotor.Fenix.StreaksMode.Core.Actions
{
    public class GetCurrentStreak
    {
        private readonly GameRepository repository;

        protected GetCurrentStreak()
        {
        }

        public GetCurrentStreak(GameRepository gameRepository)
        {
            repository = gameRepository;
        }

        public virtual int Execute()
        {
            return repository.Get().Streak;
        }
    }
}
