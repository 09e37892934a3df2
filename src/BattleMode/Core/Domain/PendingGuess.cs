/*
 * Holds the battle id, match mode, category, language and question id that identify one question
 * within a battle. All setters are private, so the constructor fixes every value.
 */
using Garvotor.Fenix.Shared.Core.Domain;

namespace Garvotor.Fenix.BattleMode.Core.Domain {
    public class PendingGuess {
        public PendingGuess(long battleId, BattleMatchMode battleMatchMode, Category category, string language,
            long questionId) {
            BattleId = battleId;
            BattleMatchMode = battleMatchMode;
            Category = category;
            Language = language;
            QuestionId = questionId;
        }

        public BattleMatchMode BattleMatchMode { get; private set; }
        public Category Category { get; private set; }
        public string Language { get; private set; }
        public long QuestionId { get; private set; }
        public long BattleId { get; private set; }
    }
}
