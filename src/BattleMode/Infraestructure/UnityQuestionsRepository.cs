/*
 * Keeps queues of battle questions for each category, language and current user, and persists each
 * queue as JSON in PlayerPrefs. Put groups incoming questions by category and appends each group
 * to its saved queue, Pop takes from the front, and FindQuantityFor returns the length. Reads go
 * through FindQuestions and writes through SaveQuestions, which share the questionsByCategory
 * dictionary and build PlayerPrefs keys with UserCategory.AsText. Every operation therefore needs
 * the current user id to be present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons.Extensions;
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.BattleMode.Core;
using Garvotor.Fenix.BattleMode.Infraestructure.Response;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Domain;
using Functional.Maybe;
using Newtonsoft.Json;
using UnityEngine;

namespace Garvotor.Fenix.BattleMode.Infraestructure
{
    public class UnityQuestionsRepository : QuestionRepository
    {
        /// <summary>
        /// SaveQuestions fills this dictionary, and FindQuestions checks it before reading
        /// PlayerPrefs. Lists taken from it are changed in place by Put and Pop.
        /// </summary>
        private readonly Dictionary<UserCategory, List<Question>> questionsByCategory = new Dictionary<UserCategory, List<Question>>();
        private readonly Func<Maybe<long>> currentUserId;

        public UnityQuestionsRepository(PlayerDetails playerDetails)
        {
            currentUserId = playerDetails.GetId;
        }
        
        public void Put(List<Question> questions, string language)
        {
            // Example: three questions of one category and two of another give two lists, of three
            // and two questions. No group can be empty, so the First call below always finds an
            // element.
            var newLists = questions.GroupBy(question => question.Category).ToList().Select(fields => fields.ToList()).ToList();

            newLists.ForEach(delegate(List<Question> newQuestions)
            {
                var category = newQuestions.First().Category;
                var savedQuestions = FindQuestions(category, language);
                savedQuestions.AddRange(newQuestions);
                SaveQuestions(savedQuestions, category, language);
            });
        }

        public Maybe<Question> Pop(Category category, string language)
        {
            var questions = FindQuestions(category, language);
            var question = questions.FirstMaybe();
            if (question.HasValue)
            {
                // Pop removes at index 0 while Put appends at the end, so each queue is first in,
                // first out. An empty queue returns Nothing and saves nothing.
                questions.RemoveAt(0);
                SaveQuestions(questions, category, language);
            }

            return question;
        }

        public int FindQuantityFor(Category category, string language)
        {
            var questions = FindQuestions(category, language);
            return questions.Count;
        }

        public void Clear(string language)
        {
            var categories = EnumEx.GetValues<Category>();
            // This loops over every Category value but only for the current user and language, so
            // queues of other users or languages remain.
            categories.ForEach(category => PlayerPrefs.DeleteKey(GetUserCategory(category, language).AsText()));
        }

        private void SaveQuestions(List<Question> questions, Category category, string language)
        {
            var key = GetUserCategory(category, language);

            questionsByCategory[key] = questions;

            var response = QuestionsResponse.From(questions);
            var jsonQuestions = JsonConvert.SerializeObject(response);
            PlayerPrefs.SetString(key.AsText(), jsonQuestions);
        }

        private List<Question> FindQuestions(Category category, string language)
        {
            var userCategory = GetUserCategory(category, language);
            if (questionsByCategory.ContainsKey(userCategory))
            {
                return questionsByCategory[userCategory];
            }

            string key = userCategory.AsText();
            if (!PlayerPrefs.HasKey(key))
            {
                return new List<Question>();
            }

            string jsonQuestions = PlayerPrefs.GetString(key);
            return JsonConvert.DeserializeObject<QuestionsResponse>(jsonQuestions).ToQuestions();
        }

        private UserCategory GetUserCategory(Category category, string language)
        {
            // The user id is read on each call, so keys follow whoever is currently logged in. The
            // Maybe must hold a value.
            return new UserCategory(category, language, currentUserId.Invoke().Value);
        }
    }
    
    public class UserCategory
    {
        public readonly Category Category;
        public readonly string Language;
        public readonly long UserId;
        private const string KEY = "questions";

        public UserCategory(Category category, string language, long userId)
        {
            Category = category;
            Language = language;
            UserId = userId;
        }

        public string AsText()
        {
            // Example: user 42 with language "en" gives "42_en_", then the lowercased category
            // name, then "questions", with no separator before that suffix.
            return UserId + "_" + Language + "_" + Category.ToString().ToLower() + KEY;
        }
    }
}
