using System.Collections.Generic;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Garvotor.Fenix.PowerUps;
using Garvotor.Fenix.Shared.Core;

namespace Garvotor.Fenix.ClassicMode.Presentation
{
    /// <summary>
    /// What the question screen shows for one step: the state of each answer and which power-ups
    /// can still be used. Each power-up can be used once per step.
    /// </summary>
    public class QuestionState
    {
        public QuestionGroup QuestionGroup { get; private set; }
        public Dictionary<AnswerOrdinal, AnswerState> Answers { get; } = new Dictionary<AnswerOrdinal, AnswerState>();
        public Dictionary<PowerUp, bool> PowerUps { get; } = new Dictionary<PowerUp, bool>();

        private QuestionState(QuestionGroup questionGroup)
        {
            QuestionGroup = questionGroup;
        }

        public static QuestionState Default(QuestionGroup questionGroup)
        {
            var state = new QuestionState(questionGroup);
            state.EnableAllAnswers();
            foreach (var powerUp in EnumEx.GetValues<PowerUp>())
                state.PowerUps[powerUp] = true;
            return state;
        }

        /// <summary>
        /// The second-chance question becomes the step's question; answers and power-ups are left
        /// as they are.
        /// </summary>
        public void AnotherChance()
        {
            QuestionGroup = new QuestionGroup(QuestionGroup.SecondChanceQuestion.Value, QuestionGroup.PowerUpQuestion,
                QuestionGroup.SecondChanceQuestion);
        }

        public void EnableAllAnswers()
        {
            foreach (var answer in EnumEx.GetValues<AnswerOrdinal>())
                Answers[answer] = AnswerState.Enabled;
        }

        public void MarkIncorrectAnswer(AnswerOrdinal answer)
        {
            Answers[answer] = AnswerState.Incorrect;
        }

        public void BombAnswers(BombedAnswers bombedAnswers)
        {
            Answers[bombedAnswers.First] = AnswerState.Disabled;
            Answers[bombedAnswers.Second] = AnswerState.Disabled;
            PowerUps[PowerUp.Bomb] = false;
        }

        public void Skip()
        {
            PowerUps[PowerUp.Skip] = false;
        }

        public void DoubleGuess()
        {
            PowerUps[PowerUp.DoubleGuess] = false;
        }

        public void ExtraTime()
        {
            PowerUps[PowerUp.ExtraTime] = false;
        }
    }
}
