/// <summary>
/// Places the shop can be opened from, including a minishop in each mode.
/// </summary>
public enum ShopLocation
{
	ShopScreen,
	StreaksMode,
	ClassicMode,
	BattleMode,
	MinishopClassicMode,
	MinishopBattleMode
}
