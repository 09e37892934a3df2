/*
 * Adapts InternetChecker to the InternetNotifier interface by forwarding both calls. The
 * observable replays the checker's last published state, and IsConnected reads its current flag
 * without starting a check.
 */
using SocialModule.Core.Infraestructure.Connection;
using UniRx;
using Garvotor.Fenix.Social.UnityDelivery;

namespace Garvotor.Fenix.Social.Core {
  public class FenixInternetNotifier : InternetNotifier {
    private readonly InternetChecker internetChecker;

    public FenixInternetNotifier(InternetChecker internetChecker) {
      this.internetChecker = internetChecker;
    }

    public IObservable<bool> GetConnectionObservable() {
      return internetChecker.GetConnectionObservable();
    }

    public bool IsConnected() {
      return internetChecker.HasInternet();
    }
  }
} 
