using System;
using Ray.Common;
using Ray.Models.Models.User;
using Ray.Services;
using Ray.Services.Api;

namespace ServicesExample
{
    /// <summary>
    /// What a caller of the services writes: a few calls against the API stand-in
    /// (dotnet run --project stubs/RayApi), or the address given as the first argument.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length > 0)
            {
                AppSettings.ApiUrl = args[0];
            }

            var newsService = new NewsService();
            Console.WriteLine("Portada:");
            foreach (var news in newsService.GetByCategory(AppSettings.HomeId, 0, 0))
            {
                Console.WriteLine($"  {news.Id} {news.Title_en}");
            }

            Console.WriteLine("Búsqueda de \"selección\":");
            foreach (var news in newsService.SearchNews("selección"))
            {
                Console.WriteLine($"  {news.Id} {news.Title_en}");
            }

            var user = new UserService().Login(new LoginModel { Email = "ana@ray.example", Password = "Clave#26" });
            Console.WriteLine($"Sesión de {user?.FirstName} {user?.LastName}");

            var forecast = new WeatherService().GetByCity("Monterrey");
            Console.WriteLine($"Monterrey hoy: {forecast[0].CurrentTemperature}°, {forecast[0].Description}");
        }
    }
}
