/*
 * Stage outcomes: won, in progress or lost.
 */
namespace Garvotor.Fenix.StreaksMode.Core.Domain{

	public enum StageStatus{
		Won, InProgress, Lost
	}
}
