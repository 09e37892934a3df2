// Stand-in for the social module library (teams, chat, ranking, item requests): only the members this game calls.
using System;

namespace SocialModule.Core.Infraestructure.Connection
{
    public interface InternetNotifier
    {
        IObservable<bool> GetConnectionObservable();
        bool IsConnected();
    }
}
