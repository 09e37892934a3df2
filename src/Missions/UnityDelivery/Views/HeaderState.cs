/*
 * Header display states: a running timer, timed up, or mission complete.
 */
namespace Garvotor.Fenix.Missions.UnityDelivery.Views{

	public enum HeaderState
	{
		Timer,
		TimedUp,
		MissionComplete
	}

}
