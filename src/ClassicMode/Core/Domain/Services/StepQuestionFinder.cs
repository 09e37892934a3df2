using System.Collections.Generic;
using Garvotor.Fenix.ClassicMode.Core.Actions.Messages;
using Garvotor.Fenix.Shared.Core.Domain;
using Functional.Maybe;

namespace Garvotor.Fenix.ClassicMode.Core.Domain.Services
{
    /// <summary>
    /// Finds, in a resumed step, the question a stored guess answered, so the answer can still be
    /// rated after a restart.
    /// </summary>
    public class StepQuestionFinder
    {
        /// <summary>
        /// A crown step is searched in the group of the guess's category. Within the group the
        /// default, power-up and second-chance questions are matched by id; when none matches,
        /// the group's default question is returned.
        /// </summary>
        public Question FindQuestionOrDefault(Step step, long questionId, Category category)
        {
            var questionGroup = default(QuestionGroup);
            step.IfNormal(group => questionGroup = group)
                .IfCrown(groups => questionGroup = groups[category]);

            var questions = new List<Question> {questionGroup.DefaultQuestion, questionGroup.PowerUpQuestion};
            questionGroup.SecondChanceQuestion.Do(questions.Add);
            return questions.FirstMaybe(question => question.Id == questionId).OrElse(questionGroup.DefaultQuestion);
        }
    }
}
