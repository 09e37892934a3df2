/*
 * Answers tutorial step questions by forwarding step availability and completion to the
 * repository, while the global enabled flag comes from static TutorialStorage instead.
 */
using Garvotor.Fenix.Tutorial.Presentation;
namespace Garvotor.Fenix.Tutorial.Domain
{
    public class TutorialService
    {
        private readonly TutorialRepository tutorialRepository;

        /// <summary>
        /// Leaves the repository null, so a subclass built this way must override StepAvailable and
        /// StepCompleted.
        /// </summary>
        protected TutorialService()
        {
        }

        public TutorialService(TutorialRepository tutorialRepository)
        {
            this.tutorialRepository = tutorialRepository;
        }

        public virtual bool StepAvailable(TutorialStep step)
        {
            return tutorialRepository.StepAvailable(step);
        }

        public virtual void StepCompleted(TutorialStep step)
        {
            tutorialRepository.StepCompleted(step);
        }

        public virtual bool TutorialEnabled()
        {
            return TutorialStorage.TutorialEnabled();
        }
    }
}
