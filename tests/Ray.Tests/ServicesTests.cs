using System.Net;
using System.Net.Sockets;
using Ray.Common;
using Ray.Models.Models.User;
using Ray.Services.Api;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ray.Tests
{
    public class ServicesTests
    {
        [Fact]
        public void CallsWhereNothingListensGiveNullOrFalse()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            AppSettings.ApiUrl = $"http://localhost:{port}/";

            Assert.Null(new MenuService().GetHeader());
            Assert.Null(new UserService().Login(new LoginModel { Email = "a@b.c", Password = "x" }));
            Assert.False(new UserService().UpdateProfileUser("token", new UserModel()));
        }
    }
}
