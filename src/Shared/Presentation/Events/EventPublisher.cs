/*
 * Publishes an event of type T and returns an observable result of type V.
 */
using UniRx;

namespace Garvotor.Fenix.Shared.Presentation.Events
{
    public interface EventPublisher<in T, V> {
        IObservable<V> DoPublish(T @event);
    }
}
