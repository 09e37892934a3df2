using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace Garvotor.Fenix.Tests
{
    /// <summary>
    /// The game server stand-in, started once in this process on a free port; PlayerPrefs point the
    /// client at it as the start does.
    /// </summary>
    public static class TestServer
    {
        private static string url;

        public static string Url
        {
            get
            {
                if (url == null)
                    url = Start();
                return url;
            }
        }

        private static string Start()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint) listener.LocalEndpoint).Port;
            listener.Stop();
            var entryPoint = typeof(GameServer.Store).Assembly.EntryPoint;
            new Thread(() => entryPoint.Invoke(null, new object[] {new[] {"--port", port.ToString()}}))
                {IsBackground = true}.Start();
            var started = false;
            for (var attempt = 0; attempt < 200 && !started; attempt++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                        started = true;
                }
                catch (SocketException)
                {
                    Thread.Sleep(50);
                }
            }
            return "http://127.0.0.1:" + port + "/api";
        }

        /// <summary>
        /// A non-production version and api_environment, as the README's start sets them.
        /// </summary>
        public static void PointClient()
        {
            Application.version = "1.0-RC";
            PlayerPrefs.SetString("api_environment", Url);
        }
    }
}
