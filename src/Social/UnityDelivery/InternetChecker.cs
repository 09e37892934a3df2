/*
 * Tracks whether the device can reach the internet and publishes changes as a bool stream.
 * Starting 3 seconds after Awake, a timer reads Unity's reachability every 2 seconds. No network,
 * or a change of network type, marks the state offline. While offline with no probe pending, a TCP
 * connect to a fixed DNS endpoint is tried with a 1 second timeout and retried every 2 seconds on
 * failure; a success marks the state online. The subject replays the last published state to new
 * subscribers.
 */
using UnityEngine;
using System;
using System.Net;
using System.Net.Sockets;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.Social.UnityDelivery {
  public class InternetChecker : MonoBehaviour {
    const string GoogleDnsAddress = "8.8.8.8";
    const int GoogleDnsPort = 53;
    const int ConnectionTimeout = 1000;
    const int RetryDelay = 2000;

    IDisposable connectionDisposable;
    IPEndPoint remoteEP;
    /// <summary>
    /// The last value pushed to subscribers; null until the first push.
    /// </summary>
    bool? lastNotifiedValue;
    /// <summary>
    /// Reachability seen on the previous tick. It is empty before the first tick, so that tick
    /// cannot count as a type change.
    /// </summary>
    Maybe<NetworkReachability> lastInternet;
    private readonly ISubject<bool> ConnectionStatePublishSubject = new ReplaySubject<bool>(1);
    /// <summary>
    /// Starts true, so nothing is published until a check first finds the network down.
    /// </summary>
    private bool hasInternet = true;

    public void Awake() {
      DontDestroyOnLoad(this);

      ConfigureRemoteEndpoint();

      // The first check runs after 3 seconds, then every 2 seconds (RetryDelay). AddTo ties the
      // timer to this component's lifetime.
      Observable.Timer(TimeSpan.FromSeconds(3), TimeSpan.FromMilliseconds(RetryDelay))
        .Subscribe(_ => PerformCheck())
        .AddTo(this);
    }

    private void ConfigureRemoteEndpoint() {
      // The address is parsed, not looked up: a lookup fails when offline, which is what this checks.
      IPAddress ipAddress = IPAddress.Parse(GoogleDnsAddress);
      remoteEP = new IPEndPoint(ipAddress, GoogleDnsPort);
    }

    public bool HasInternet() {
      return hasInternet;
    }

    private void PerformCheck() {
      VerifyInternetReachability(Application.internetReachability);
      // The probe is skipped while online, or while one is already pending (connectionDisposable
      // is set).
      if (HasInternet() || AlreadyCheckingInternetConnection()) {
        return;
      }

      ScheduleInternetCheck();
    }

    private void VerifyInternetReachability(NetworkReachability internetReachability) {
      if (IsNotAvailable(internetReachability)) {
        InternetUnavailable();
      } else {
        // Moving between two available reachability types, for example Wi-Fi to carrier data, is
        // treated as a drop. That drop starts a probe on the same tick.
        this.lastInternet.Where(lastInternet => HasConnectionTypeChanged(lastInternet, internetReachability))
          .Do(current => InternetUnavailable());
      }

      this.lastInternet = internetReachability.ToMaybe();
    }

    private static bool HasConnectionTypeChanged(NetworkReachability lastInternet,
      NetworkReachability newReachability) {
      return !IsNotAvailable(newReachability) && lastInternet != newReachability;
    }

    private static bool IsNotAvailable(NetworkReachability internetReachability) {
      return internetReachability == NetworkReachability.NotReachable;
    }

    private void ScheduleInternetCheck() {
      // On any error, including the 1 second timeout, the state goes offline and the probe
      // restarts after 2 seconds. connectionDisposable stays set until a success clears it in
      // InternetAvailable.
      connectionDisposable = ObserveInternetConnection()
        .OnErrorRetry((Exception t) => InternetUnavailable(), TimeSpan.FromMilliseconds(RetryDelay))
        .Subscribe(_ => InternetAvailable());
    }

    private bool AlreadyCheckingInternetConnection() {
      return connectionDisposable != null;
    }

    private static void Debug(string message) {
      System.Console.WriteLine(message);
    }

    private IObservable<UniRx.Unit> ObserveInternetConnection() {
      return Observable
        .Start(ConnectToGoogleDnsPort)
        .Timeout(TimeSpan.FromMilliseconds(ConnectionTimeout));
    }

    private void ConnectToGoogleDnsPort() {
      Socket sock = null;
      try {
        sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        // Linger enabled with a 0 second timeout makes Close reset the connection at once instead
        // of waiting.
        sock.LingerState = new LingerOption(true, 0);
        sock.Connect(remoteEP);
        sock.Shutdown(SocketShutdown.Both);
        sock.Disconnect(true);
      }
      finally {
        if (sock != null) sock.Close();
      }
    }

    private void InternetUnavailable() {
      // Publishes only on the change from online to offline; repeated failures stay silent.
      if (!hasInternet) return;
      hasInternet = false;
      NotifyConnectionChange();
    }

    private void InternetAvailable() {
      Debug("InternetAvailable");
      hasInternet = true;
      // Clearing the handle lets a later drop start a new probe.
      connectionDisposable = null;
      NotifyConnectionChange();
    }

    private void NotifyConnectionChange() {
      // Pushes only when nothing has been pushed yet or the value differs from the last one
      // pushed.
      if (!lastNotifiedValue.HasValue || lastNotifiedValue.GetValueOrDefault() != hasInternet ||
          !lastNotifiedValue.HasValue)
        ConnectionStatePublishSubject.OnNext(hasInternet);
      lastNotifiedValue = hasInternet;
    }

    void OnApplicationPause(bool pause) {
      // A pending probe is cancelled on pause. The timer keeps ticking, so a new probe starts
      // later if the state is still offline.
      if (pause && connectionDisposable != null) {
        connectionDisposable.Dispose();
        connectionDisposable = null;
      }
    }

    void OnApplicationQuit() {
      if (connectionDisposable != null) {
        connectionDisposable.Dispose();
        connectionDisposable = null;
      }
    }

    public IObservable<bool> GetConnectionObservable() {
      return ConnectionStatePublishSubject;
    }
  }
}
