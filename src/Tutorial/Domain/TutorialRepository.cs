/*
 * Tracks tutorial steps: availability, completion, and reset.
 */
using Garvotor.Fenix.Tutorial.Presentation;

namespace Garvotor.Fenix.Tutorial.Domain{
	
	public interface TutorialRepository
	{
		bool StepAvailable(TutorialStep step);
		
		void StepCompleted(TutorialStep step);
		
		void Reset();
	}
}
