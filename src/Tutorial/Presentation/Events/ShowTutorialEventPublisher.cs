using System;
using Garvotor.Fenix.Shared.Presentation.Events;
using UniRx;

namespace Garvotor.Fenix.Tutorial.Presentation.Events
{
    public class ShowTutorialEventPublisher : TutorialEventPublisher, EventPublisher<TutorialEvent, bool>
    {
        public ShowTutorialEventPublisher()
        {
        }

        public event Func<TutorialEvent, IObservable<bool>> PublishEvent;

        public IObservable<bool> DoPublish(TutorialEvent @event)
        {
            // With no handler attached this reports false; with several handlers, only the last
            // handler's observable is returned.
            return PublishEvent != null ? PublishEvent(@event) : Observable.Return(false);
        }
    }
}
