namespace Garvotor.Fenix.Shared.Core
{
    /// <summary>
    /// Converts between an answer's position index and its ordinal. Index -1 (time up) gives no
    /// valid ordinal, so it never equals a correct answer.
    /// </summary>
    public static class AnswerMethods
    {
        public static AnswerOrdinal ToAnswerOrdinal(this int index)
        {
            return (AnswerOrdinal) index;
        }

        public static int ToIndex(this AnswerOrdinal answerOrdinal)
        {
            return (int) answerOrdinal;
        }
    }
}
