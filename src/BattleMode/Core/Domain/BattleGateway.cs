/*
 * Declares the battle server calls: starting a game for a language and mode, sending answers and
 * consumables through UpdateGame, fetching the current game if there is one, loading questions for
 * a list of categories, and finishing the reward. StartGame takes the mode as a string, while
 * UpdateGame and FinishReward take the BattleMatchMode enum.
 */
using System.Collections.Generic;
using static Garvotor.Fenix.Inventory.Core.ConsumablesRepository;
using Garvotor.Fenix.Shared.Core.Domain;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.BattleMode.Core.Domain
{
    public interface BattleGateway
    {
        IObservable<BattleGame> StartGame(string languageCode, string battleMode);
        IObservable<BattleGame> UpdateGame(
            BattleMatchMode battleMode,
            Category category,
            string language,
            List<BattleAnswer> answers,
            List<ConsumableUsed> consumables);

        IObservable<Maybe<BattleGame>> RetrieveGame();
        IObservable<List<Question>> FindQuestions(string language, List<Category> category);
        IObservable<Unit> FinishReward(BattleMatchMode battleMode);
    }
}
