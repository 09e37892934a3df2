/*
 * Retrieves user progress or advances a stage, and each call emits the resulting UserProgress.
 */
using UniRx;

namespace Garvotor.Fenix.Progress.Core.Domain
{
	public interface ProgressGateway
	{
		IObservable<UserProgress> RetrieveProgress();
		IObservable<UserProgress> AdvanceStage();
	}
}
