/*
 * Holds the last user progress in memory; Get yields an empty Maybe before any Set or after Clear.
 */
using System;
using Garvotor.Fenix.Progress.Core.Domain;
using Functional.Maybe;

namespace Garvotor.Fenix.Progress.Presentation
{
    public class LocalProgressRepository
    {
        private UserProgress progress;

        public LocalProgressRepository()
        {
        }

        public virtual Maybe<UserProgress> Get()
        {
            return progress.ToMaybe();
        }

        public virtual void Set(UserProgress userProgress)
        {
            progress = userProgress;
        }

        public void Clear()
        {
            progress = null;
        }
    }
}
