/*
 * Evaluates one answer to a question and decides whether it must be stored in the pending game.
 * Execute builds a PlayerGuess and computes the outcome from the chosen option and the active
 * power-ups. It also counts guesses per question, so a DoubleGuess power-up grants one retry. Any
 * outcome but AnotherGuess stores the guess, pops the used power-ups and clears the per-question
 * counts. A TutorialEnabled subscriber can switch on tutorial handling, which changes both the
 * stored answer and the outcome.
 */
using System;
using Garvotor.Collections;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.PowerUps;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Tutorial.Presentation.Events;
using Functional.Maybe;

namespace Garvotor.Fenix.ClassicMode.Core.Actions
{
    public class Guess
    {
        private readonly PendingGameRepository pendingGameRepository;
        private readonly PowerUpsUsed powerUpsUsed;
        /// <summary>
        /// Number of guesses made on each question id since the last stored guess; it is read to
        /// decide whether a DoubleGuess retry is still available.
        /// </summary>
        private Map<long, int> guessesPerQuestion;
        /// <summary>
        /// When several handlers subscribe, the call returns the result of the last one, as with
        /// any multicast delegate.
        /// </summary>
        public event Func<TutorialEvent, bool> TutorialEnabled;

        protected Guess()
        {
        }

        public Guess(PendingGameRepository pendingGameRepository, PowerUpsUsed powerUpsUsed)
        {
            this.pendingGameRepository = pendingGameRepository;
            this.powerUpsUsed = powerUpsUsed;
            this.guessesPerQuestion = Map.Empty<long, int>();
        }

        public virtual GuessResult Execute(long gameId, Question question, AnswerOrdinal choosenOption, string stepType)
        {
            PowerUpsCollection powerUps = powerUpsUsed.GetItems();
            // In the tutorial the stored answer is the correct one whatever was chosen, while the
            // outcome below still uses the chosen option. A wrong tutorial pick therefore returns
            // Tutorial but stores a correct answer.
            var guess = PlayerGuess.Guess(gameId, question.Id, question.Category,
                IsInTutorial()
                    ? question.CorrectAnswer.ToIndex()
                    : choosenOption.ToIndex(), powerUps, stepType);
            // Power-ups are read from powerUpsUsed twice: GetItems feeds the stored guess and Get
            // feeds the outcome check.
            GuessOutcome outcome = GetOutcome(question, choosenOption, powerUpsUsed.Get());
            int guessCount = GetGuessCountForQuestion(question.Id);

            // GetOutcome above ran with the count from before this Put. Trace with DoubleGuess:
            // the first wrong pick sees 0 and gets AnotherGuess, so nothing is stored. The second
            // wrong pick sees 1 and gets Incorrect, which is stored and resets the counts.
            guessesPerQuestion.Put(question.Id, guessCount + 1);
            if (HasToPersistTheGuess(outcome))
            {
                pendingGameRepository.AddPlayerGuess(guess);

                ClearPowerUpsUsed();

                guessesPerQuestion = Map.Empty<long, int>();
            }

            var result = new GuessResult(outcome, question.CorrectAnswer);
            return result;
        }

        private void ClearPowerUpsUsed()
        {
            powerUpsUsed.Pop();
        }

        private static bool HasToPersistTheGuess(GuessOutcome outcome)
        {
            return outcome != GuessOutcome.AnotherGuess;
        }

        private GuessOutcome GetOutcome(Question question, AnswerOrdinal choosenOption, System.Collections.Generic.ICollection<global::Garvotor.Fenix.PowerUps.PowerUp> powerUps)
        {
            if (question.CorrectAnswer == choosenOption)
            {
                return GuessOutcome.Correct;
            }

            // A right answer is checked first, so DoubleGuess only matters on a miss, and only on
            // the first miss of that question.
            if (powerUps.Contains(Garvotor.Fenix.PowerUps.PowerUp.DoubleGuess) && GetGuessCountForQuestion(question.Id) == 0)
            {
                return GuessOutcome.AnotherGuess;
            }

            return IsInTutorial() ? GuessOutcome.Tutorial : GuessOutcome.Incorrect;
        }

        private bool IsInTutorial()
        {
            // With no subscriber the tutorial is treated as off.
            if (TutorialEnabled == null)
            {
                return false;
            }

            return TutorialEnabled(new GuessEvent());
        }

        private int GetGuessCountForQuestion(long questionId)
        {
            return guessesPerQuestion.Get(questionId).OrElse(0);
        }
    }

    public struct GuessResult
    {
        public bool IsCorrect => Outcome == GuessOutcome.Correct;
        public bool IsIncorrect => Outcome == GuessOutcome.Incorrect;
        public bool IsAnotherGuess => Outcome == GuessOutcome.AnotherGuess;
        public bool IsTutorial => Outcome == GuessOutcome.Tutorial;

        private readonly GuessOutcome Outcome;
        public readonly AnswerOrdinal CorrectAnswer;

        public GuessResult(GuessOutcome outcome, AnswerOrdinal correctAnswer)
        {
            Outcome = outcome;
            CorrectAnswer = correctAnswer;
        }
    }
}
