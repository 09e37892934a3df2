/*
 * Answers postulation locally without any request: it ignores isNewUser and immediately emits one
 * successful ABTestingUser with a tag from DebugStorage, then completes.
 */
using System;
using Garvotor.Fenix.ABTesting.Core.Actions.Messages;
using Garvotor.Fenix.ABTesting.Core.Domain;
using Garvotor.Fenix.DevelopmentTools;
using UniRx;

namespace Garvotor.Fenix.ABTesting.Core.Infrastructure
{
    public class LocalAbTestingGateway : ABTestingGateway
    {
        public LocalAbTestingGateway()
        {
        }

        public IObservable<ABTestingUser> PostulateUser(bool isNewUser)
        {
            return Observable.Return(new ABTestingUser(DebugStorage.GetFakeTag(), true));
        }
    }
}
