/*
 * Filters mission opponents to either random players or friends.
 */
namespace Garvotor.Fenix.Missions.Core{

	public enum OpponentTypeFilter
	{
		Random,
		Friends
	}

}
