/*
 * Holds six serialized BoardCharacter references, one for each category. Get returns them by
 * category and AllCharacters returns them as a sequence. Both collections are built on first
 * access and then cached, so the serialized fields must be set before first use. Later changes to
 * those fields are not picked up.
 */
using System.Collections.Generic;
using Garvotor.Fenix.Shared.Core.Domain;
using UnityEngine;

namespace Garvotor.Fenix.ClassicMode.UnityDelivery.Views {
    class CharactersWidget : MonoBehaviour {
        [SerializeField] private BoardCharacter history;
        [SerializeField] private BoardCharacter geography;
        [SerializeField] private BoardCharacter art;
        [SerializeField] private BoardCharacter sport;
        [SerializeField] private BoardCharacter entertainment;
        [SerializeField] private BoardCharacter science;

        private Dictionary<Category, BoardCharacter> charactersByCategory;

        private IEnumerable<BoardCharacter> allCharacters;

        public IEnumerable<BoardCharacter> AllCharacters => allCharacters ?? (allCharacters = CreateAllCharacters());

        /// <summary>
        /// Throws for any category that has no entry among the six in the map.
        /// </summary>
        public BoardCharacter Get(Category category) {
            return CharactersByCategory[category];
        }

        private Dictionary<Category, BoardCharacter> CharactersByCategory => 
            charactersByCategory ?? (charactersByCategory = CreateCharactersByCategory());

        private Dictionary<Category, BoardCharacter> CreateCharactersByCategory() {
            // The capacity matches the six entries. Arts maps to the art field and Sports maps to
            // the sport field.
            return new Dictionary<Category, BoardCharacter>(6) {
                { Category.History, history },
                { Category.Geography, geography },
                { Category.Arts, art },
                { Category.Sports, sport },
                { Category.Entertainment, entertainment },
                { Category.Science, science }
            };
        }

        /// <summary>
        /// The array follows the same order as the map: history, geography, art, sport,
        /// entertainment, science.
        /// </summary>
        private BoardCharacter[] CreateAllCharacters() {
            return new[] {
                history,
                geography,
                art,
                sport,
                entertainment,
                science,
            };
        }
    }
}
