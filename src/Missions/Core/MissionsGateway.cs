/*
 * Defines mission statuses and a gateway for missions. RetrieveProgress emits a Maybe of progress,
 * while the start, lose and claim calls take a mission id and emit Unit.
 */
using System;
using UniRx;
using Functional.Maybe;

namespace Garvotor.Fenix.Missions.Core{

	public enum MissionStatus
	{
		AvailableToStart,
		InProgress,
		TaskCompleted,
		TimedUp
	}

	public interface MissionsGateway
	{
		IObservable<Maybe<MissionProgress>> RetrieveProgress();
		IObservable<Unit> StartMission(long missionId);
		IObservable<Unit> LoseMission(long missionId);
		IObservable<Unit> ClaimReward(long missionId);	
	}
	
}
