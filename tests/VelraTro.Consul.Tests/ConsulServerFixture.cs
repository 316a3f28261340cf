using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace VelraTro.Consul.Tests
{
    /// <summary>
    /// Starts the Consul stand-in from stubs/ConsulServer on a free loopback port, and stops it
    /// when the tests that use it are done.
    /// </summary>
    public class ConsulServerFixture : IDisposable
    {
        private readonly Process _server;

        /// <summary>
        /// Starts the stand-in and waits until it accepts connections.
        /// </summary>
        public ConsulServerFixture()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            // The stand-in's build output sits beside this project's, under the same configuration.
            string server = Path.Combine(AppContext.BaseDirectory.Replace(
                Path.Combine("tests", "VelraTro.Consul.Tests"), Path.Combine("stubs", "ConsulServer")), "ConsulServer.dll");
            _server = Process.Start("dotnet", new[] { server, "--urls", $"http://localhost:{Port}", "--Logging:LogLevel:Default=Warning" });

            // Ten seconds at most, so a stand-in that does not start fails the tests instead of hanging them.
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    using TcpClient client = new TcpClient("localhost", Port);
                    return;
                }
                catch (SocketException) when (attempt < 100)
                {
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Gets the port that the stand-in listens on.
        /// </summary>
        public int Port { get; }

        /// <summary>
        /// Stops the stand-in.
        /// </summary>
        public void Dispose()
        {
            _server.Kill();
            _server.Dispose();
        }
    }

    /// <summary>
    /// The tests that share one running stand-in.
    /// </summary>
    [CollectionDefinition(nameof(ConsulServerFixture))]
    public class ConsulServerCollection : ICollectionFixture<ConsulServerFixture>
    {
    }
}
