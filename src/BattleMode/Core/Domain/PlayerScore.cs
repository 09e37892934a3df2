/*
 * Points for one category, keyed by its name as text. Score alone can be changed after
 * construction.
 */
namespace Garvotor.Fenix.BattleMode.Core.Domain {
    public class PlayerScore {
        public PlayerScore(string categoryId, int score) {
            CategoryId = categoryId;
            Score = score;
        }

        public string CategoryId { get; private set; }

        public int Score { get; set; }
    }
}
