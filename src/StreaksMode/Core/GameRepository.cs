/*
 * Keeps one in-memory Game reference shared by the streaks actions. Get returns null until Put is
 * called, and Put replaces any previous game.
 */
using Garvotor.Fenix.StreaksMode.Core.Domain;

namespace Garvotor.Fenix.StreaksMode.Core
{
  public class GameRepository
  {
    private Game game;
        
    public GameRepository() {}

    public virtual void Put(Game game)
    {
      this.game = game;
    }
        
    public virtual Game Get()
    {
      return game;
    }
  }
}
