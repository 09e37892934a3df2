/*
 * Runs one streaks-mode round over a fixed queue of questions, where the front of the queue is the
 * current question. A guess scores that question, raises the streak when correct, logs a
 * PlayerGuess with the power-ups in use and drops the question. A time-up only logs. Both read the
 * shared PowerUpsUsed items before popping it, and both throw OperationNotAllowedWithoutQuestions
 * once the queue is empty.
 */
using System;
using System.Collections.Generic;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using Functional.Maybe;

namespace Garvotor.Fenix.StreaksMode.Core.Domain
{
    public class OperationNotAllowedWithoutQuestions : InvalidOperationException
    {
        public OperationNotAllowedWithoutQuestions() : base("No questions left")
        {
        }
    }

    public class Game
    {
        private int questionTime;
        private readonly List<Question> roundQuestions;
        private readonly List<PlayerGuess> guessesHistory;
        private Maybe<Question> currentQuestion;

        protected Game()
        {
            
        }
        
        public Game(int goal, int streak, List<Question> questions)
        {
            Goal = goal;
            Streak = streak;
            // Copied so later changes to the caller's list do not affect the round. An empty list
            // leaves currentQuestion as Nothing from the start.
            roundQuestions = new List<Question>(questions);
            currentQuestion = roundQuestions.FirstMaybe();
            guessesHistory = new List<PlayerGuess>();
        }

        public int Goal { get; private set; }
        public int Streak { get; private set; }
        public Maybe<Reward> Reward { get; private set; }

        /// <summary>
        /// Example: with questions [q1, q2] and streak 0, a correct answer to q1 gives streak 1 and
        /// makes q2 current. A wrong answer to q2 keeps streak 1 and leaves no question, and a
        /// further call throws.
        /// </summary>
        public GuessResult Guess(AnswerOrdinal guessOrdinal, PowerUpsUsed powerUpsUsed)
        {
            if (currentQuestion.IsNothing())
            {
                throw new OperationNotAllowedWithoutQuestions();
            }

            var question = currentQuestion.Value;
            var correctAnswer = question.CorrectAnswer;
            var isCorrect = question.IsCorrect(guessOrdinal);
            UpdateGameState(guessOrdinal, isCorrect, question, powerUpsUsed);
            ResetHelps(powerUpsUsed);

            return new GuessResult(correctAnswer, isCorrect);
        }

        public virtual Maybe<Question> CurrentQuestion()
        {
            return currentQuestion;
        }

        /// <summary>
        /// Returns the internal list itself, not a copy, so a guess marked later through it is seen
        /// by SendGuesses.
        /// </summary>
        public virtual IEnumerable<PlayerGuess> GuessesHistory()
        {
            return guessesHistory;
        }

        public virtual void TimeUp(PowerUpsUsed powerUpsUsed)
        {
            if (currentQuestion.IsNothing())
            {
                throw new OperationNotAllowedWithoutQuestions();
            }
            
            // The current question stays in place, so after a time-up the same question is still
            // current.
            guessesHistory.Add(PlayerGuess.TimeUp(currentQuestion.Value.Id, powerUpsUsed.GetItems()));
            ResetHelps(powerUpsUsed);
        }

        private void UpdateGameState(AnswerOrdinal guessOrdinal, bool isCorrect, Question question, PowerUpsUsed powerUpsUsed)
        {
            if (isCorrect)
            {
                // A wrong answer does not reset the streak; within this class Streak only ever
                // grows.
                Streak++;
            }

            // GetItems is read before the power-ups are popped, so the guess keeps the power-ups
            // used on this question.
            guessesHistory.Add(PlayerGuess.Guess(question.Id, guessOrdinal, isCorrect, powerUpsUsed.GetItems()));
            AdvanceToNextQuestion(powerUpsUsed);
        }

        private void AdvanceToNextQuestion(PowerUpsUsed powerUpsUsed)
        {
            // The current question is always at index 0 of roundQuestions, so removing it makes
            // the next one current.
            roundQuestions.RemoveAt(0);
            currentQuestion = roundQuestions.FirstMaybe();
            ResetHelps(powerUpsUsed);
        }

        private void ResetHelps(PowerUpsUsed powerUpsUsed)
        {
            powerUpsUsed.Pop();
        }
    }

    public class GuessResult
    {
        public GuessResult(AnswerOrdinal correctAnswer, bool isCorrect)
        {
            CorrectAnswer = correctAnswer;
            IsCorrect = isCorrect;
        }
        
        public AnswerOrdinal CorrectAnswer { get; private set; }
        public bool IsCorrect { get; private set; }
    }
}
