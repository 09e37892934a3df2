/*
 * Answers synchronously whether each power-up is enabled, and returns a MainFeature value for
 * missions and for streaks mode.
 */
namespace Garvotor.Fenix.Inventory.Core.Domain{

	public interface FeaturesService
	{
		bool IsBombEnabled();
		bool IsDoubleGuessEnabled();
		bool IsSkipQuestionEnabled();
		bool IsExtraTimeEnabled();
		Actions.MainFeature MissionFeature();
		Actions.MainFeature StreakModeFeature();
	}

}
