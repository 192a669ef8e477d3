/*
 * Drives the app on a simulated device with text commands such as "menu Deportes" or "tap
 * newsRecyclerView 1". Each command returns the rendered screen as text, and the tests assert on
 * its list rows, field lines and dialogs, and sometimes on what the shared API server stored.
 * xUnit builds a new test class instance, and so a new device, for every test. The server from the
 * collection fixture lives for all tests in the collection, so users and segments saved by one
 * test remain visible to later ones.
 */
using System.Linq;
using Android.App;
using Com.OneSignal;
using Phone;
using Ray.Common;
using Xunit;

namespace Ray.Tests
{
    /// <summary>
    /// The app's jobs, run on the stand-in device against the API stand-in.
    /// </summary>
    public class AppTests : ApiTests
    {
        /// <summary>
        /// The field initializer runs before the base constructor, but that is harmless because the
        /// device only reads the API address when it is started.
        /// </summary>
        private readonly Device device = new Device(typeof(MainActivity).Assembly);

        public AppTests(ApiFixture fixture) : base(fixture)
        {
            // Start runs after the base constructor has set AppSettings.ApiUrl, so the first
            // screen loads from the test server and not from an address left over from an earlier
            // test.
            device.Start();
        }

        /// <summary>
        /// Runs the commands in order and returns only the screen after the last one. With no
        /// commands it returns an empty string.
        /// </summary>
        private string Run(params string[] commands)
        {
            var screen = string.Empty;
            foreach (var command in commands)
            {
                screen = device.Run(command);
            }
            return screen;
        }

        private static string[] Rows(string screen)
        {
            // A list row is a line that begins with two spaces and a bracketed index, as in "  [0]
            // CLIMA …". Lines are not trimmed, so a trailing carriage return stays on the row.
            return screen.Split('\n').Where(l => l.StartsWith("  [")).ToArray();
        }

        [Fact]
        public void StartShowsTheHomeNewsInTheEditorsOrder()
        {
            // Screen reads the screen that Start left without running any command.
            var rows = Rows(device.Screen());

            Assert.Equal(5, rows.Length);
            // Only the prefix is compared, because the relative time after "hace " depends on the
            // clock.
            Assert.StartsWith("  [0] CLIMA (#C62828) · Lluvias intensas durante el fin de semana · Redacción · | · hace ", rows[0]);
            Assert.Contains("La selección gana el clásico", rows[3]);
            Assert.Contains("imgPlay", rows[3]);
            Assert.Contains("CINE (#6A1B9A)", rows[4]);
            // Starting the app also registers the handler for opened notifications with OneSignal.
            Assert.Equal(Notifications.NotificationHandler.HandleNotificationOpened, OneSignal.Current.OpenedHandler);
        }

        [Fact]
        public void ACategoryListsItsNewsPageByPageAndHomeComesBack()
        {
            var screen = Run("menu Deportes");
            Assert.Contains("== MainActivity: Deportes", screen);
            Assert.Equal(5, Rows(screen).Length);

            // Deportes has six news items. The first scroll adds the sixth row to the five, and
            // the second finds no further page, so the count stays at 6.
            Assert.Equal(6, Rows(Run("scroll newsRecyclerView")).Length);
            Assert.Equal(6, Rows(Run("scroll newsRecyclerView")).Length);

            // The print edition clears the chosen category on its way back.
            screen = Run("menu Edición impresa", "back");
            // Home comes back with its five rows under the app title.
            Assert.Contains("== MainActivity: Ray", screen);
            Assert.Equal(5, Rows(screen).Length);
        }

        [Fact]
        public void ARowOpensItsNewsToShareAndADragDownClosesIt()
        {
            // Home rows follow the layout order 104, 101, …, so index 1 is news 101, which is also
            // the id at the start of the shared link below.
            var screen = Run("tap newsRecyclerView 1");

            Assert.Contains("== NewsDetailActivity (sin barra)", screen);
            Assert.Contains("txtNewsTitle: El Congreso aprueba el presupuesto de 2027", screen);
            Assert.Contains("txtNewsAuthor: MARÍA PÉREZ", screen);
            Assert.Contains("txtNewsCategory: POLITICA (#C62828)", screen);
            Assert.Contains("txtNewsDate: hace ", screen);
            Assert.Contains("imageGalleryViewpager: página 1 de 3", screen);
            Assert.Contains("photoView: https://cdn.ray.example/galerias/501-1-large.jpg", screen);
            Assert.Contains("<style>img{width:360px; height:auto;}", screen);
            Assert.Contains("mayoría. #Presupuesto2027</p>", screen);
            // The related block is present in the body but hidden.
            Assert.Contains("<div class=\"related\" style=\"display:none\">", screen);

            // The share text is the title followed by a link built from the id and the title in
            // lower case with hyphens.
            Assert.Contains("(el sistema comparte: El Congreso aprueba el presupuesto de 2027. Vea la nota aquí: https://www.ray.example/101_el-congreso-aprueba-el-presupuesto-de-2027)", Run("tap shareButton"));
            // Dragging the layout down by 200 closes the detail and returns to the list.
            Assert.Contains("== MainActivity", Run("drag scrollLayout 200"));
        }

        [Fact]
        public void ACategoryRowOpensItsNewsWithABackArrowAndItsOwnImage()
        {
            // Deportes lists 102, 108, 106, …, so row 2 is news 106, which matches the image path
            // 106-large.jpg.
            var screen = Run("menu Deportes", "tap newsRecyclerView 2");

            Assert.Contains("== NewsDetailActivity: ← Futbol", screen);
            Assert.Contains("txtNewsTitle: El entrenador anuncia la convocatoria", screen);
            Assert.Contains("photoView: https://cdn.ray.example/noticias/106-large.jpg", screen);
            // The home arrow goes back to the category list, not to home.
            Assert.Contains("== MainActivity: Deportes", Run("tap home"));
        }

        [Fact]
        public void WithoutConnectionARowShowsTheDialogAndOpensNothing()
        {
            // The base constructor of the next test resets the API address, so going offline lasts
            // only for this test.
            GoOffline();

            var screen = Run("tap newsRecyclerView 0");
            Assert.Contains("[diálogo] Sin conexión: Revisa tu conexión a internet e inténtalo de nuevo. [Aceptar]", screen);
            // The tap leaves the current activity unchanged.
            Assert.IsType<MainActivity>(ActivityThread.Current);
            Assert.DoesNotContain("[diálogo]", Run("dialog positive"));
        }

        [Fact]
        public void WhenTheApiFailsEachScreenStaysUp()
        {
            // The API still answers, but every call fails.
            AppSettings.ApiUrl = server.Url + "caido/";
            // With every call failing, tapping a row leaves the home screen in place.
            Assert.Contains("== MainActivity: Ray", Run("tap newsRecyclerView 1"));
            // The live screen shows no programs.
            Assert.DoesNotContain("txtTitle", Run("menu En vivo"));
            // The print edition shows an empty pager.
            Assert.Contains("printEditionPager: página 1 de 0", Run("back", "menu Edición impresa"));
            Assert.Contains("== MainActivity: Ray", device.Start());

            AppSettings.ApiUrl = server.Url;
            // The forecast is loaded while the API still works, so only the second city's request
            // fails.
            Run("menu Clima");
            AppSettings.ApiUrl = server.Url + "caido/";
            var screen = Run("pick currentLocation 1");
            // After the failed pick the earlier forecast of 22° stays on screen, and no loading
            // marker is left behind.
            Assert.Contains("txtCurrentTemperature: 22°", screen);
            Assert.DoesNotContain("(cargando…)", screen);
        }

        [Fact]
        public void LiveShowsTheLiveProgramsAndPlaysThem()
        {
            var screen = Run("menu En vivo");
            Assert.Contains("txtTitle: Radio Ray", screen);
            Assert.Contains("txtTitle: Noticiero en vivo", screen);
            // Only the live programs are listed; a program that is not live is left out.
            Assert.DoesNotContain("Deportes a fondo", screen);

            // The radio stream is handed to the system, while the video plays inside the app's
            // videoView.
            Assert.Contains("(el sistema abre: https://stream.ray.example/radio)", Run("tap img 0"));
            Assert.Contains("videoView: https://video.ray.example/noticiero.m3u8 (reproduciendo)", Run("tap img 1"));
        }

        [Fact]
        public void WeatherShowsTheSavedCityAndKeepsTheChosenOne()
        {
            var screen = Run("menu Clima");
            Assert.Contains("currentLocation: Monterrey ▾ (Monterrey, Guadalajara)", screen);
            Assert.Contains("txtCurrentTemperature: 22°", screen);
            Assert.Contains("txtMaximumTemperature: MAX 26°", screen);
            Assert.Contains("txtDescription: Cielo despejado", screen);
            Assert.Contains("txt_winds: Vientos: 12 km/h", screen);
            // The expected weekday and day are formatted with the culture the test runs under, and
            // the check stops before the month.
            Assert.Contains($"txtCurrentDate: {System.DateTime.Now.ToString("dddd")} {System.DateTime.Now.Day} de ", screen);
            Assert.Contains("txtPredictionTemperatureThree: 17°", screen);

            // Index 1 is Guadalajara, whose current temperature is 18°.
            Assert.Contains("txtCurrentTemperature: 18°", Run("pick currentLocation 1"));
            screen = Run("back", "menu Clima");
            // Reopening the weather screen keeps the city picked before.
            Assert.Contains("txtLocationSelected: Guadalajara", screen);
            Assert.Contains("txtCurrentTemperature: 18°", screen);
        }

        [Fact]
        public void NotificationPreferencesSaveTheChosenTopics()
        {
            // Ticks the first and third topics.
            Run("menu Notificaciones", "tap check_rojo 0", "tap check_rojo 2");
            Assert.Contains("[diálogo] Listo: Tus preferencias de notificaciones se guardaron.", Run("tap GUARDAR"));
            // The server keeps segments by OneSignal install id; the ticked indexes 0 and 2 arrive
            // as Nacional and Cultura, in that order.
            Assert.Equal(new[] { "Nacional", "Cultura" }, server.Segments[OneSignal.Current.InstallId]["Topics"].AsArray().Select(t => (string)t));

            var screen = Run("dialog positive", "back", "menu Notificaciones");
            Assert.Equal(new[] { "[x] ", "[ ] ", "[x] " }, Boxes(screen));
            // Ticking "receive all" ticks every topic box.
            Assert.Equal(new[] { "[x] ", "[x] ", "[x] " }, Boxes(Run("tap chk_receive_all")));

            // Each tap toggles the OneSignal subscription: the first turns it on and the second
            // turns it off.
            Run("tap chk_activarNotificaciones");
            Assert.True(OneSignal.Current.Subscribed);
            Run("tap chk_activarNotificaciones");
            Assert.False(OneSignal.Current.Subscribed);
        }

        [Fact]
        public void ARefusedSaveShowsTheErrorAndKeepsTheSavedTopics()
        {
            ((RayApplication)ActivityThread.Application).OneSignalUserId = null;
            var screen = Run("menu Notificaciones", "tap check_rojo 1", "tap GUARDAR");

            Assert.Contains("Ocurrió un error en el servidor.", screen);
            // After the refused save, every box stays unticked when the screen is reopened.
            Assert.Equal(new[] { "[ ] ", "[ ] ", "[ ] " }, Boxes(Run("dialog positive", "back", "menu Notificaciones")));
        }

        /// <summary>
        /// Reads the topic boxes. 12 is the length of the "check_rojo: " prefix, and the trailing
        /// carriage return is trimmed so the array comparison does not depend on line endings.
        /// </summary>
        private static string[] Boxes(string screen)
        {
            return screen.Split('\n').Where(l => l.StartsWith("check_rojo: ")).Select(l => l.Substring(12).TrimEnd('\r')).ToArray();
        }

        [Fact]
        public void PrintEditionShowsTheNewestEditionAndAPickedDate()
        {
            var screen = Run("menu Edición impresa");
            // The newest edition, 2026-12-13, opens first with three pages.
            Assert.Contains("printEditionPager: página 1 de 3", screen);
            Assert.Contains("photoView: https://cdn.ray.example/impresa/2026-12-13/1.jpg", screen);
            // Each tap on the photo toggles full screen: the first tap hides the bar and the
            // second brings it back.
            Assert.Contains("== PrintEditionActivity (sin barra)", Run("tap photoView"));
            Assert.Contains("== PrintEditionActivity: Edición impresa", Run("tap photoView"));

            // The calendar offers only dates that have an edition, newest first.
            Assert.Contains("[calendario] fechas que ofrece: 2026-12-13, 2026-12-06", Run("tap fabSearch"));
            screen = Run("date 2026-12-06");
            Assert.Contains("printEditionPager: página 1 de 2", screen);
            Assert.Contains("photoView: https://cdn.ray.example/impresa/2026-12-06/1.jpg", screen);

            // A date with no edition keeps the pages and says so; Aceptar closes the dialog.
            screen = Run("tap fabSearch", "date 2026-12-01");
            Assert.Contains("[diálogo] Edición no encontrada: No hay edición impresa de la fecha elegida. [Aceptar]", screen);
            screen = Run("dialog positive");
            Assert.DoesNotContain("[diálogo]", screen);
            Assert.Contains("photoView: https://cdn.ray.example/impresa/2026-12-06/1.jpg", screen);
        }

        [Fact]
        public void RegistrationChecksItsFieldsAndRegistersTheUser()
        {
            // The user count is read first because the shared server may already hold users
            // registered by other tests.
            var users = server.Users.Count();
            // Submitting the empty form shows the numbered messages for the name and email fields
            // and registers nobody.
            var screen = Run("menu Registro", "tap btnWebrivateRegister");
            Assert.Contains("#1: Ingresa tu nombre", screen);
            Assert.Contains("#3: Ingresa un correo electrónico válido", screen);
            Assert.Equal(users, server.Users.Count());

            // The mismatch is reported as the confirmation is typed, before any submit.
            Assert.Contains("#7: Las contraseñas no coinciden", Run("type txtUserPassword Ab1!xy", "type txtUserConfirmPassword Ab1"));
            // A weak password gives message #6 on submit.
            Assert.Contains("#6: La contraseña debe tener", Run("type txtUserPassword abc", "tap btnWebrivateRegister"));
            screen = Run("type txtUserName Marta", "type txtUserLastName Gil", "type txtUserEmail marta@ray.example", "type txtUserPassword Ab1!xy", "type txtUserConfirmPassword Ab1!xy");
            Assert.DoesNotContain("#1:", screen);
            Assert.DoesNotContain("#3:", screen);
            Assert.DoesNotContain("#7:", screen);

            screen = Run("tap rbtFemale", "tap btnWebrivateRegister");
            Assert.DoesNotContain("#", screen);
            Assert.Contains("[diálogo] Atención: Tu cuenta se creó correctamente. [Aceptar]", screen);
            // The female radio button is sent as Gender 2.
            Assert.Equal(2, (int)server.Users.Single(u => (string)u["Email"] == "marta@ray.example")["Gender"]);

            // Submitting the same data again is refused, because the email is already registered.
            screen = Run("dialog positive", "tap btnWebrivateRegister");
            Assert.Contains("[diálogo] Atención: Ocurrió un error en el servidor.", screen);
            // Closing the error dialog leaves the registration screen open.
            Assert.Contains("== RegisterActivity", Run("dialog positive"));
        }
    }
}
