/*
 * One day's weather as plain data. It holds the date and weekday name, numeric current, maximum
 * and minimum temperatures, and text for the description, the wind speed and an image URL.
 */
using System;

namespace Ray.Models.Models.Weather
{
    public class WeatherModel
    {
        public DateTime DayAndDate { get; set; }
        public string DayOfWeek { get; set; }
        public double CurrentTemperature { get; set; }
        public double Maximum { get; set; }
        public double Minimum { get; set; }
        public string Description { get; set; }
        public string WindSpeed { get; set; }
        public string ImageUrl { get; set; }
    }
}
