/*
 * Immutable snapshot of the player's server-side inventory, read by SynchronizeInventory and
 * SynchronizeLives to overwrite local balances, refill timing and feature flags. Every property
 * has a private setter, so values are fixed once the constructor runs.
 */
namespace Garvotor.Fenix.Inventory.Core.Actions.Messages
{
    public class Inventory
    {
        public Inventory(int gold, int bombs, int skips, int doubleGuesses, int extraTimes, LivesInventory lives,
            int secondsBetweenLifeRefills, Functional.Maybe.Maybe<int> secondsUntilLifeRefill, Features features)
        {
            Gold = gold;
            Lives = lives;
            Bombs = bombs;
            Skips = skips;
            DoubleGuesses = doubleGuesses;
            ExtraTimes = extraTimes;
            Lives = lives;
            SecondsBetweenLifeRefills = secondsBetweenLifeRefills;
            SecondsUntilLifeRefill = secondsUntilLifeRefill;
            Features = features;
        }

        public int Gold { get; private set; }
        public int Bombs { get; private set; }
        public int Skips { get; private set; }
        public int DoubleGuesses { get; private set; }
        public int ExtraTimes { get; private set; }
        public LivesInventory Lives { get; private set; }
        public int SecondsBetweenLifeRefills { get; private set; }
        /// <summary>
        /// Nothing when no refill is pending; LivesRefillService then starts no refill timer and
        /// schedules no full-refill notification.
        /// </summary>
        public Functional.Maybe.Maybe<int> SecondsUntilLifeRefill { get; private set; }
        public Features Features { get; private set; }

        /// <summary>
        /// When Unlimited is true, InventoryService treats any lives amount as enough and ignores
        /// subtractions of lives.
        /// </summary>
        public class LivesInventory
        {
            public LivesInventory(int amount, int limit, bool unlimited)
            {
                Amount = amount;
                Limit = limit;
                Unlimited = unlimited;
            }

            public int Amount { get; private set; }
            public int Limit { get; private set; }
            public bool Unlimited { get; private set; }
        }
    }
}
