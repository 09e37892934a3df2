/*
 * Declares a service with only a parameterless constructor and no members.
 */
using Garvotor.Fenix.BattleMode.Core.Domain;
using Garvotor.Fenix.Shared.Core.Domain;
using UniRx;

namespace Garvotor.Fenix.BattleMode.Presentation
{
    public class BattleDeltasService
    {
        public BattleDeltasService()
        {
        }
    }
}
