/*
 * Reports whether PendingGameRepository currently holds a pending game; Execute reads the
 * repository anew on each call and keeps no state of its own.
 */
using Garvotor.Fenix.ClassicMode.Core.Domain;
using Functional.Maybe;

namespace Garvotor.Fenix.ClassicMode.Core.Actions
{
    public class HasGameInProgress
    {
        private readonly PendingGameRepository pendingGameRepository;

        protected HasGameInProgress()
        {
        }

        public HasGameInProgress(PendingGameRepository pendingGameRepository)
        {
            this.pendingGameRepository = pendingGameRepository;
        }
        
        public virtual bool Execute()
        {
            return pendingGameRepository.Find().IsSomething();
        }
    }
}
