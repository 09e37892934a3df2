/*
 * Event publisher for tutorial events that also exposes a PublishEvent delegate event returning an
 * observable bool.
 */
using System;
using Garvotor.Fenix.Shared.Presentation.Events;
using UniRx;

namespace Garvotor.Fenix.Tutorial.Presentation.Events{
    public interface TutorialEventPublisher : EventPublisher<TutorialEvent, bool> {
        event Func<TutorialEvent, IObservable<bool>> PublishEvent; 
    }   
}
