/*
 * Fetches the weather for a city and the list of cities the weather endpoint allows; both
 * deserialize JSON lists and give null when the request fails.
 */
using Ray.Common;
using Ray.Models.Models.Weather;
using System.Collections.Generic;

namespace Ray.Services.Api
{
    public class WeatherService
    {
        /// <summary>
        /// The city fills the GetWeatherByCity format string as given.
        /// </summary>
        public List<WeatherModel> GetByCity(string city)
        {
            var parameters = new ParamService
            {
                Url = string.Format(AppSettings.GetWeatherByCity, city)
            };

            return new Services().Get<List<WeatherModel>>(parameters);
        }

        public List<string> GetCities()
        {
            var parameters = new ParamService
            {
                Url = AppSettings.GetAllowedCities
            };

            return new Services().Get<List<string>>(parameters);
        }
    }
}
