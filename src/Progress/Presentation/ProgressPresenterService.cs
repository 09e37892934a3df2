/*
 * Builds a tween from the last stored progress to a new one and then stores the new one as the
 * start for the next call.
 */
using Garvotor.Fenix.Progress.Core.Domain;
using Functional.Maybe;

namespace Garvotor.Fenix.Progress.Presentation
{
    public class ProgressPresenterService
    {
        private readonly LocalProgressRepository repository;

        protected ProgressPresenterService()
        {
        }

        public ProgressPresenterService(LocalProgressRepository progressRepository)
        {
            repository = progressRepository;
        }

        /// <summary>
        /// Reads the previous progress before Set; reversing the order would make the tween start
        /// and end at the same progress.
        /// </summary>
        public virtual ProgressTween GetProgressTween(UserProgress toProgress)
        {
            UserProgress fromProgress = GetFromProgress(toProgress);
            var tween = new ProgressTween(fromProgress, toProgress);
            repository.Set(toProgress);
            return tween;
        }

        /// <summary>
        /// Does not store anything; e.g. stored level 4 and new level 6 give 2, and with nothing
        /// stored the result is 0.
        /// </summary>
        public virtual int GetDiff(UserProgress toProgress)
        {
            return toProgress.GetLevel() - GetFromProgress(toProgress).GetLevel();
        }

        private UserProgress GetFromProgress(UserProgress toProgress)
        {
            var from = repository.Get();
            return from.OrElse(toProgress);
        }

        public virtual void Reset()
        {
            repository.Clear();
        }
    }
}
