/*
 * Looks up a question for a category in the language currently set for battle mode. It returns an
 * observable Maybe, so finding no question is an empty value rather than an error. Errors on the
 * lookup stream are routed through PublishError with the shared error observer.
 */
using Garvotor.Fenix.BattleMode.Core.Domain.Services;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using Garvotor.Fenix.Shared.Core.Service;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.BattleMode.Core.Actions
{
    public class FindQuestion
    {
        private readonly QuestionService questionService;
        private readonly IObserver<System.Exception> errorPublisher;
        private readonly GameLanguageService gameLanguageService;

        /// <summary>
        /// Leaves all dependencies unset, for subclasses that override Execute.
        /// </summary>
        protected FindQuestion()
        {
        }

        public FindQuestion(QuestionService questionService, IObserver<System.Exception> errorPublisher,
            GameLanguageService gameLanguageService)
        {
            this.questionService = questionService;
            this.errorPublisher = errorPublisher;
            this.gameLanguageService = gameLanguageService;
        }

        public virtual IObservable<Maybe<Question>> Execute(Category category)
        {
            var language = gameLanguageService.GetForBattleMode();
            return questionService.Find(category, language).PublishError(errorPublisher);
        }
    }
}
