/*
 * Holds two string maps, consumables and main features, and replaces either one with an empty map
 * when it is passed as null, so neither property is null after construction.
 */
using Garvotor.Collections;
using Functional.Maybe;

namespace Garvotor.Fenix.Inventory.Core.Actions.Messages
{
    public class Features
    {
        public Features(Map<string, string> consumables = null, Map<string, string> main = null)
        {
            Consumables = consumables.ToMaybe().OrElse(Map.Empty<string, string>());
            Main = main.ToMaybe().OrElse(Map.Empty<string, string>());
        }

        public Map<string, string> Consumables { get; private set; }

        public Map<string, string> Main { get; private set; }
    }
}
