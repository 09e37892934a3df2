/*
 * A tutorial publisher that never shows anything: DoPublish ignores the event and any subscribed
 * PublishEvent handlers and always reports false.
 */
using System;
using Garvotor.Fenix.Shared.Presentation.Events;
using UniRx;

namespace Garvotor.Fenix.Tutorial.Presentation.Events
{
    public class HideTutorialEventPublisher : TutorialEventPublisher, EventPublisher<TutorialEvent, bool>
    {
        public HideTutorialEventPublisher()
        {
        }

        public event Func<TutorialEvent, IObservable<bool>> PublishEvent;

        public IObservable<bool> DoPublish(TutorialEvent anEvent)
        {
            return Observable.Return(false);
        }
    }
}
