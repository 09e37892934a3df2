/*
 * Reports a team level-up with the new level and emits Unit.
 */
using UniRx;

namespace Garvotor.Fenix.Social.Core.Domain
{
	public interface SocialTeamsGateway
	{
		IObservable<Unit> LevelUp(int newLevel);
	}
}
