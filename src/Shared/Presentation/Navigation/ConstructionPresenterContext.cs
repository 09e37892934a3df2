using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Collections;

namespace Garvotor.Fenix.Shared.Presentation.Navigation
{
    /// <summary>
    /// Holds every Presenter that has been instantiated and allows to retrive any of them by calling their corresponding type.
    /// </summary>
    internal class ConstructionPresenterContext : PresenterContext
    {
        private readonly Map<Type, Hideable> presentersByType;

        public ConstructionPresenterContext(List<Hideable> presenters)
        {
            // One presenter per concrete type; ToDictionary throws if two presenters share the
            // same type.
            presentersByType = presenters.ToDictionary(presenter => presenter.GetType(), presenter => presenter)
                .ToMap();
        }
        
        /// <summary>
        /// Lookup is by the exact type T, so asking for a base type or interface does not find a
        /// subclass.
        /// </summary>
        public T Provide<T>() where T : Hideable
        {
            var type = typeof(T);
            return (T) presentersByType.Get(type).Value;
        }

        public List<Hideable> GetAll()
        {
            return presentersByType.Keys
                .Select(key => presentersByType.Get(key).Value)
                .ToList();
        }
    }
}
