/*
 * Places where items are subtracted: power-ups, losses, resignations and another chance in each
 * mode, plus refill, minishop and creating a battle.
 */
namespace Garvotor.Fenix.Inventory.Core.Actions
{
    public enum SubstractedAt
    {
        ClassicGamePowerUps,
        StreaksPowerUps,
        BattlePowerUps,
        ClassicModeLose,
        StreaksModeLose,
        ClassicModeResignedGame,
        ClassicModeResignedTurn,
        ClassicModeAnotherChance,
        StreaksModeAnotherChance,
        BattleModeAnotherChance,
        PaidToRefill,
        Minishop,
        BattleModeCreateBattle
    }
}
