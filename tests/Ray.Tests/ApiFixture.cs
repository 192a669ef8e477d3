using System;
using System.Net;
using System.Net.Sockets;
using Ray.Common;
using RayApi;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ray.Tests
{
    /// <summary>
    /// One API stand-in on a free loopback port for all the tests; AppSettings points at it.
    /// </summary>
    public class ApiFixture : IDisposable
    {
        public ApiServer Server { get; } = ApiServer.Start("http://127.0.0.1:0");

        public void Dispose()
        {
            Server.Dispose();
        }
    }

    [CollectionDefinition("api")]
    public class ApiCollection : ICollectionFixture<ApiFixture>
    {
    }

    [Collection("api")]
    public abstract class ApiTests
    {
        protected readonly ApiServer server;

        protected ApiTests(ApiFixture fixture)
        {
            server = fixture.Server;
            AppSettings.ApiUrl = server.Url;
        }

        /// <summary>
        /// Points the app at a loopback port where nothing listens.
        /// </summary>
        protected static void GoOffline()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            AppSettings.ApiUrl = $"http://localhost:{((IPEndPoint)listener.LocalEndpoint).Port}/";
            listener.Stop();
        }
    }
}
