/*
 * Keeps a local cache of battle questions per category and language, topped up from the battle
 * gateway. A category is low when its count is at or below minQuestionsByCategory. Find pops
 * straight from the cache unless the requested category is low; in that case it first fetches for
 * every low category. Refresh does the same fetch without popping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.BattleMode.Core.Domain.Services {
    public class QuestionService {
        private readonly QuestionRepository questionRepository;
        private readonly BattleGateway battleGateway;
        private readonly int minQuestionsByCategory;

        protected QuestionService() {
        }

        public QuestionService(QuestionRepository questionRepository, BattleGateway battleGateway,
            int minQuestionsByCategory) {
            this.questionRepository = questionRepository;
            this.battleGateway = battleGateway;
            this.minQuestionsByCategory = minQuestionsByCategory;
        }

        /// <summary>
        /// With a minimum of 5, a category holding exactly 5 questions already triggers the fetch.
        /// The fetch covers all low categories, not just the requested one, and the pop runs only
        /// after the response is saved.
        /// </summary>
        public virtual IObservable<Maybe<Question>> Find(Category category, string language) {
            if (!NeedsToRefresh(category, language)) {
                return Observable.Return(questionRepository.Pop(category, language));
            }
            var categoriesToRefresh = FindCategoriesToRefresh(language);
            return battleGateway.FindQuestions(language, categoriesToRefresh)
                .Do(questions => SaveOrTrhowErrorIfEmptyQuestions(questions, language))
                .Select(_ => FindQuestion(category, language));
        }
        
        public virtual IObservable<Unit> Refresh(string language) {
            var categoriesToRefresh = FindCategoriesToRefresh(language);
            // When no category is low, a single Unit is returned and the gateway is never called.
            if (categoriesToRefresh.IsEmpty()) {
                return Observable.ReturnUnit();
            }
            return battleGateway.FindQuestions(language, categoriesToRefresh)
                .Do(questions => SaveOrTrhowErrorIfEmptyQuestions(questions, language)).AsUnitObservable();
        }

        private List<Category> FindCategoriesToRefresh(string language) {
            var categories = EnumEx.GetValues<Category>();
            return categories.Where(category => NeedsToRefresh(category, language)).ToList();
        }

        private bool NeedsToRefresh(Category aCategory, string language) {
            return questionRepository.FindQuantityFor(aCategory, language) <= minQuestionsByCategory;
        }

        /// <summary>
        /// An empty response throws inside Do. This surfaces as an error on the returned
        /// observable, and nothing is saved.
        /// </summary>
        private void SaveOrTrhowErrorIfEmptyQuestions(List<Question> questions, string language) {
            if (questions.IsEmpty()) {
                throw new Exception();
            }
            SaveQuestions(questions, language);
        }

        private void SaveQuestions(List<Question> questions, string language) {
            questionRepository.Put(questions, language);
        }

        private Maybe<Question> FindQuestion(Category category, string language) {
            return questionRepository.Pop(category, language);
        }
    }
}
