// Stand-in for Garvotor.Utilities.Rx (Rx helpers for Unity): only the members this game calls.
using System;
using System.Collections.Generic;

namespace Garvotor.Utilities.Rx
{
    /// <summary>
    /// Holds subscriptions and disposes them together. It stays usable after Dispose: later
    /// additions are held until the next Dispose.
    /// </summary>
    public class Disposer : IDisposable
    {
        private readonly List<IDisposable> disposables = new List<IDisposable>();

        public static Disposer Create() => new Disposer();

        public void Add(IDisposable disposable)
        {
            disposables.Add(disposable);
        }

        public void Dispose()
        {
            var current = disposables.ToArray();
            disposables.Clear();
            foreach (var disposable in current)
                disposable?.Dispose();
        }
    }
}
