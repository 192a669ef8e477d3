/*
 * Calls the app's service classes directly against the shared test API server and checks the
 * models they return. Paging, search ranking, account, site and segment calls are each checked
 * with the server's sample data. When the API is unreachable, each call returns null or false
 * instead of throwing.
 */
using System.Linq;
using Ray.Common;
using Ray.Models.Models.Notifications;
using Ray.Models.Models.User;
using Ray.Services;
using Ray.Services.Api;
using Xunit;

namespace Ray.Tests
{
    public class ServicesTests : ApiTests
    {
        public ServicesTests(ApiFixture fixture) : base(fixture)
        {
        }

        [Fact]
        public void HomeKeepsTheLayoutOrderAndSkipsIdsWithoutNews()
        {
            // With the home id, start and count 0 ask for the whole layout. Layout ids with no
            // news behind them are dropped, and the rest keep the layout's order.
            var home = new NewsService().GetByCategory(AppSettings.HomeId, 0, 0);

            Assert.Equal(new[] { 104, 101, 108, 102, 113 }, home.Select(x => x.Id));
        }

        [Fact]
        public void CategoriesComePageByPage()
        {
            var service = new NewsService();

            // A diagrammable category pages through its layout's ids.
            Assert.Equal(new[] { 101, 103, 105, 107, 109 }, service.GetByCategory(10, 0, 5).Select(x => x.Id).OrderBy(x => x));
            // Six of the layout's news items exist, so the page at 5 holds only 111 and the page
            // at 10 is empty.
            Assert.Equal(new[] { 111 }, service.GetByCategory(10, 5, 5).Select(x => x.Id));
            Assert.Empty(service.GetByCategory(10, 10, 5));

            // Another is listed by name, newest first.
            var first = service.GetByCategory(20, 0, 5, "Deportes");
            // With a name, the category is searched by that name and ordered newest first. The six
            // items come five, then one.
            Assert.Equal(new[] { 102, 108, 106, 110, 112 }, first.Select(x => x.Id));
            Assert.Equal(new[] { 114 }, service.GetByCategory(20, 5, 5, "Deportes").Select(x => x.Id));
        }

        [Fact]
        public void SearchWeighsTheTitleMost()
        {
            var found = new NewsService().SearchNews("Selección");

            // The three news items matching the word come back with the title matches first. The
            // word matches with or without its accent, because the search compares words without
            // accents.
            Assert.Equal(new[] { 102, 106, 112 }, found.Select(x => x.Id));

            // A quote the user types stays inside the phrase.
            Assert.Equal(new[] { 102 }, new NewsService().SearchNews("gana el \"clásico").Select(x => x.Id));
        }

        [Fact]
        public void AccountJobs()
        {
            var users = new UserService();
            // A wrong password gives null, not an exception.
            Assert.Null(users.Login(new LoginModel { Email = "ana@ray.example", Password = "wrong" }));

            var user = users.Login(new LoginModel { Email = "ana@ray.example", Password = "Clave#26" });
            Assert.Equal("Ruiz", user.LastName);
            user.City = "Puebla";
            // The token from login authorizes the update, and a fresh read shows the new city.
            Assert.True(users.UpdateProfileUser(user.AccessToken, user));
            Assert.Equal("Puebla", users.GetUserData(user.AccessToken).City);
            user.FirstName = "";
            // A profile with an empty first name is rejected.
            Assert.False(users.UpdateProfileUser(user.AccessToken, user));
            // An unknown token gives null.
            Assert.Null(users.GetUserData("unknown"));

            var register = new UserRegisterModel { FirstName = "Leo", LastName = "Vega", Email = "leo@ray.example", Password = "Ab1!xy", ConfirmPassword = "Ab1!xy", Gender = 1 };
            Assert.True(users.RegisterUser(register));
            // A second registration with the same email is refused.
            Assert.False(users.RegisterUser(register));
            Assert.Equal("Leo", users.Login(new LoginModel { Email = "leo@ray.example", Password = "Ab1!xy" }).FirstName);

            Assert.True(users.ForgotPassword(new ForgotPasswordModel { Email = "ana@ray.example" }));
            Assert.True(users.ExternalLogin(new ExternalLoginModel { Email = "ana@ray.example", FacebookId = "100200300" }));
            // A Facebook id that does not belong to the account is refused.
            Assert.False(users.ExternalLogin(new ExternalLoginModel { Email = "ana@ray.example", FacebookId = "1" }));
        }

        [Fact]
        public void SiteJobs()
        {
            Assert.Equal(new[] { "Nacional", "Deportes", "Cultura", "Contacto" }, new MenuService().GetByCategory(AppSettings.MenuId).Items.Select(x => x.Title));
            // An unknown menu id gives null.
            Assert.Null(new MenuService().GetByCategory(99));
            // Two of the header's programs are live.
            Assert.Equal(2, new MenuService().GetHeader().Program.Count(x => x.Live));
            Assert.Equal("#2E7D32", new ThemeService().GetAll().Single(x => x.Name == "deportes").Color);
            Assert.Equal("2.3.0", new AppService().GetAppVersionRequired());

            var weather = new WeatherService();
            Assert.Equal(new[] { "Monterrey", "Guadalajara" }, weather.GetCities());
            var forecast = weather.GetByCity("Guadalajara");
            // The forecast starts today and holds four days.
            Assert.Equal(System.DateTime.Today, forecast[0].DayAndDate.Date);
            Assert.Equal(4, forecast.Count);
            // An unknown city gives null.
            Assert.Null(weather.GetByCity("Atlantis"));
        }

        [Fact]
        public void SegmentsReportWhatTheServerAnswered()
        {
            var send = new SendService();

            Assert.True(send.SetSegments(new SegmentModel { UserId = "install-1", AppId = AppSettings.OneSignalAppId, Topics = new[] { "Deportes" }.ToList() }));
            // The server stores segments under the user id that was sent.
            Assert.Equal("Deportes", (string)server.Segments["install-1"]["Topics"][0]);
            // Without a UserId the save is refused.
            Assert.False(send.SetSegments(new SegmentModel { AppId = AppSettings.OneSignalAppId, Topics = new[] { "Cultura" }.ToList() }));
        }

        [Fact]
        public void CallsWhereNothingListensGiveNullOrFalse()
        {
            // Each call below reaches only a closed port.
            GoOffline();

            Assert.Null(new MenuService().GetHeader());
            Assert.Null(new UserService().Login(new LoginModel { Email = "a@b.c", Password = "x" }));
            Assert.False(new UserService().UpdateProfileUser("token", new UserModel()));
            Assert.False(new SendService().SetSegments(new SegmentModel { UserId = "u", AppId = "a" }));
            Assert.False(new UserService().RegisterUser(new UserRegisterModel { Email = "a@b.c", Password = "x", ConfirmPassword = "x" }));
            Assert.Null(new ThemeService().GetAll());
            Assert.Null(new NewsService().GetByCategory(AppSettings.HomeId, 0, 0));
            Assert.Null(new NewsService().GetByCategory(20, 0, 5, "Deportes"));
        }
    }
}
