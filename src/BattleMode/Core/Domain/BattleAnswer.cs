/*
 * Value object for one answer to a battle question. Two instances are equal when the question id,
 * the chosen index and the correctness all match. The hash is built from the same three fields, so
 * equal answers hash alike.
 */
namespace Garvotor.Fenix.BattleMode.Core.Domain {
    public class BattleAnswer {
        public long QuestionId { get; private set; }
        public int AnswerIndex { get; private set; }
        public bool IsCorrect { get; private set; }

        public BattleAnswer(long questionId, int answerIndex, bool isCorrect) {
            IsCorrect = isCorrect;
            QuestionId = questionId;
            AnswerIndex = answerIndex;
        }

        protected bool Equals(BattleAnswer other) {
            return QuestionId == other.QuestionId && AnswerIndex == other.AnswerIndex &&
                   IsCorrect == other.IsCorrect;
        }

        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The runtime types must match exactly, so a subclass instance never equals a plain
            // BattleAnswer, even with identical fields.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((BattleAnswer) obj);
        }

        public override int GetHashCode() {
            // unchecked lets the multiply-by-397 steps wrap on overflow instead of throwing.
            unchecked {
                int hashCode = QuestionId.GetHashCode();
                hashCode = (hashCode * 397) ^ AnswerIndex;
                hashCode = (hashCode * 397) ^ IsCorrect.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// Static object.Equals is true for two nulls and false for one null; otherwise it calls
        /// the override above.
        /// </summary>
        public static bool operator ==(BattleAnswer left, BattleAnswer right) {
            return Equals(left, right);
        }

        public static bool operator !=(BattleAnswer left, BattleAnswer right) {
            return !Equals(left, right);
        }
    }
}
