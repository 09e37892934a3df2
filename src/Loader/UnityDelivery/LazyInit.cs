/*
 * Defers loading a prefab from Resources and creating its instance until it is first needed. The
 * path is "Prefabs/" plus the name PrefabsMapper gives for T, and the supplied function turns the
 * loaded prefab into the cached instance. Get instantiates synchronously if needed, then runs the
 * caller's event hookup and the optional post-instantiation action only once. InstantiateAsync,
 * which ModuleViews uses to preload, loads the prefab in the background and checks every frame
 * until it is done.
 */
using System;
using Garvotor.Fenix.Shared.UnityDelivery;
using Functional.Maybe;
using UniRx;
using UnityEngine;

namespace Garvotor.Fenix.Loader.UnityDelivery
{
    public class LazyInit<T> : ILazyInitAsync where T : UnityEngine.Object
    {
        private readonly Func<T, T> lazyInstantation;
        private readonly Maybe<Action<T>> postInstantiation;
        private bool initialized;
        private bool instantiated;
        private T instance;

        protected LazyInit()
        {
        }

        public LazyInit(Func<T, T> funcInstantation, Action<T> postInstantiation = null)
        {
            lazyInstantation = funcInstantation;
            // A null action becomes an empty Maybe, which Initialize then skips.
            this.postInstantiation = postInstantiation.ToMaybe();
            initialized = false;
            instantiated = false;
        }

        public virtual T Get()
        {
            return Get(_ => { });
        }

        /// <summary>
        /// Only the first call's subscribeToEvents runs; once initialized, later callbacks are
        /// ignored.
        /// </summary>
        public virtual T Get(Action<T> subscribeToEvents)
        {
            Instantiate();
            Initialize(subscribeToEvents);
            return instance;
        }

        public virtual void Instantiate()
        {
            if (IsInstantiated())
                return;

            var name = PrefabsMapper.GetName<T>();
            var prefab = Resources.Load<T>("Prefabs/" + name);
            // The function receives the prefab asset itself, and whatever it returns is cached as
            // the instance.
            instance = lazyInstantation(prefab);
            instantiated = true;
        }

        public virtual IObservable<Unit> InstantiateAsync()
        {
            // An existing instance completes at once with a single Unit.
            if (IsInstantiated())
                return Observable.ReturnUnit();

            var name = PrefabsMapper.GetName<T>();
            // The load request starts on this call, but the instance is created only after the
            // returned observable is subscribed.
            var prefabLoading = Resources.LoadAsync<T>("Prefabs/" + name);
            return
                Observable.EveryUpdate().
                Where(_ => prefabLoading.isDone).
                Do(_ =>
                    {
                        // A Get or another async load may have created the instance while this
                        // load ran; the guard keeps that first instance.
                        if (!instantiated)
                            instance = lazyInstantation((T) (object) prefabLoading.asset);
                        instantiated = true;
                    }).
                First().
                AsUnitObservable();
        }

        private void Initialize(Action<T> subscribeToEvents)
        {
            if (IsInitialized())
                return;

            subscribeToEvents(instance);
            // Runs after subscribeToEvents, on the same instance.
            postInstantiation.Do(doAction => doAction(instance));
            initialized = true;
        }

        public virtual bool IsInstantiated()
        {
            return instantiated;
        }

        private bool IsInitialized()
        {
            return initialized;
        }

        public Type GetViewType()
        {
            return typeof(T);
        }
    }
}
