/*
 * Reads the goal of the game held in the repository. The repository returns null until a game is
 * stored, so calling this earlier throws NullReferenceException.
 */
namespace Garvotor.Fenix.StreaksMode.Core.Actions
{
    public class GetCurrentGoal
    {
        private readonly GameRepository gameRepository;

        protected GetCurrentGoal(){}
        
        public GetCurrentGoal(GameRepository gameRepository)
        {
            this.gameRepository = gameRepository;
        }

        public virtual int Execute()
        {
            return gameRepository.Get().Goal;
        }
    }
}
