/*
 * Keeps at most one battle in Unity's PlayerPrefs, stored as the JSON of a BattleGamePersistible
 * under the fixed key current_battle. Put overwrites whatever was saved. Get returns Nothing
 * before any Put and after Clear, and otherwise deserializes the stored value and converts it to a
 * game.
 */
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.BattleMode.Infraestructure;
using Functional.Maybe;
using Newtonsoft.Json;
using UnityEngine;

namespace Garvotor.Fenix.BattleMode.Infraestructure
{
    public class UnityBattleRepository : BattleRepository
    {
        private const string Key = "current_battle";

        public Maybe<BattleGame> Get()
        {
            if (!PlayerPrefs.HasKey(Key))
            {
                return Maybe<BattleGame>.Nothing;
            }

            var json = PlayerPrefs.GetString(Key);
            return JsonConvert.DeserializeObject<BattleGamePersistible>(json).ToGame().ToMaybe();
        }

        public void Put(BattleGame battle)
        {
            var persistible = BattleGamePersistible.From(battle);
            PlayerPrefs.SetString(Key, JsonConvert.SerializeObject(persistible));
        }

        public void Clear()
        {
            PlayerPrefs.DeleteKey(Key);
        }
    }
}
