/*
 * Portrait screen showing the current weather and a three-day forecast for a city chosen from a
 * spinner. OnCreate binds views and fonts, logs the screen, fills the shared city list on a pool
 * thread while blocking until it is done, restores the saved city and wires the spinner. Each
 * selection saves the city and calls LoadForecastByCity, which waits 500 ms, fetches on a pool
 * thread while the UI thread waits, and fills the panels. An exception during setup shows the
 * no-connection modal instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using BumpTech.GlideLib;
using Ray.Common;
using Ray.Common.Helpers;
using Ray.Helpers;
using Ray.Models.Enums;
using Ray.Models.Models.Weather;
using Ray.Services.Api;
using FR.Ganfra.Materialspinner;

namespace Ray
{
    [Activity(Theme = "@style/AppTheme",  ScreenOrientation = ScreenOrientation.Portrait)]
    public class WeatherActivity : BaseActivity
    {
        private TextView txtCurrentTemperature;
        private TextView txtMinimumTemperature;
        private TextView txtMaximumTemperature;
        private TextView txtDescription;
        private TextView txt_winds;
        private TextView txtCurrentDate;
        private TextView txtPredictionDayOne;
        private TextView txtPredictionTemperatureOne;
        private TextView txtPredictionDayTwo;
        private TextView txtPredictionTemperatureTwo;
        private TextView txtPredictionDayThree;
        private TextView txtPredictionTemperatureThree;
        private TextView txtSeparator;
        private TextView txtSelectedLocation;
        private ImageView imgMainWeatherIcon;
        private ImageView imgPredictionImageOne;
        private ImageView imgPredictionImageTwo;
        private ImageView imgPredictionImageThree;
        private ImageView imgDropdown;
        private MaterialSpinner currentLocation;

        /// <summary>
        /// City whose forecast is fetched; it comes from preferences or the first listed city, and
        /// each selection overwrites it.
        /// </summary>
        private string defaultCity = string.Empty;

        /// <summary>
        /// Replaced by every fetch, and may be null when the service returns null.
        /// </summary>
        List<WeatherModel> weatherForecast = new List<WeatherModel>();


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.weather_activity);

            txtSeparator = FindViewById<TextView>(Resource.Id.txtSeparator);
            txtCurrentTemperature = FindViewById<TextView>(Resource.Id.txtCurrentTemperature);
            txtMinimumTemperature = FindViewById<TextView>(Resource.Id.txtMinimumTemperature);
            txtMaximumTemperature = FindViewById<TextView>(Resource.Id.txtMaximumTemperature);
            txtDescription = FindViewById<TextView>(Resource.Id.txtDescription);
            imgMainWeatherIcon = FindViewById<ImageView>(Resource.Id.imgMainWeatherIcon);
            currentLocation = FindViewById<MaterialSpinner>(Resource.Id.currentLocation);
            imgDropdown = FindViewById<ImageView>(Resource.Id.dropdown);
            txtSelectedLocation = FindViewById<TextView>(Resource.Id.txtLocationSelected);
            txt_winds = FindViewById<TextView>(Resource.Id.txt_winds);
            txtCurrentDate = FindViewById<TextView>(Resource.Id.txtCurrentDate);
            txtPredictionDayOne = FindViewById<TextView>(Resource.Id.txtPredictionDayOne);
            txtPredictionTemperatureOne = FindViewById<TextView>(Resource.Id.txtPredictionTemperatureOne);
            imgPredictionImageOne = FindViewById<ImageView>(Resource.Id.imgPredictionImageOne);
            txtPredictionDayTwo = FindViewById<TextView>(Resource.Id.txtPredictionDayTwo);
            txtPredictionTemperatureTwo = FindViewById<TextView>(Resource.Id.txtPredictionTemperatureTwo);
            imgPredictionImageTwo = FindViewById<ImageView>(Resource.Id.imgPredictionImageTwo);
            txtPredictionDayThree = FindViewById<TextView>(Resource.Id.txtPredictionDayThree);
            txtPredictionTemperatureThree = FindViewById<TextView>(Resource.Id.txtPredictionTemperatureThree);
            imgPredictionImageThree = FindViewById<ImageView>(Resource.Id.imgPredictionImageThree);

            // Bold for location and temperatures, regular for description, wind, date and day
            // names.
            txtSelectedLocation.SetTypeface(RobotoBold, TypefaceStyle.Bold);
            txtCurrentTemperature.SetTypeface(RobotoBold, TypefaceStyle.Bold);
            txtMaximumTemperature.SetTypeface(RobotoBold, TypefaceStyle.Bold);
            txtMinimumTemperature.SetTypeface(RobotoBold, TypefaceStyle.Bold);
            txtDescription.SetTypeface(RobotoRegular, TypefaceStyle.Normal);
            txt_winds.SetTypeface(RobotoRegular, TypefaceStyle.Normal);
            txtCurrentDate.SetTypeface(RobotoRegular, TypefaceStyle.Normal);
            txtPredictionDayOne.SetTypeface(RobotoRegular, TypefaceStyle.Normal);
            txtPredictionDayTwo.SetTypeface(RobotoRegular, TypefaceStyle.Normal);
            txtPredictionDayThree.SetTypeface(RobotoRegular, TypefaceStyle.Normal);
            txtPredictionTemperatureOne.SetTypeface(RobotoBold, TypefaceStyle.Bold);
            txtPredictionTemperatureTwo.SetTypeface(RobotoBold, TypefaceStyle.Bold);
            txtPredictionTemperatureThree.SetTypeface(RobotoBold, TypefaceStyle.Bold);

            SetupActionbar(false, GetString(Resource.String.WeatherActivityTitle), true);
            AnalyticsHelper.TrackScreen(this, "Clima");

            try
            {
                // The event turns the pool-thread work into a blocking call: the UI thread waits
                // at WaitOne until Set runs.
                var resetEvent = new ManualResetEvent(false);
                ThreadPool.QueueUserWorkItem(arg =>
                {
                    // The list lives on the application object and is filled only while empty, so
                    // later visits reuse it.
                    if (((RayApplication)Application).weatherCities.Count < 1)
                    {
                        ((RayApplication)Application).SetAllowedCities();
                    }
                    resetEvent.Set();
                });
                // The adapter below is built over this list, so it must be filled before
                // continuing.
                resetEvent.WaitOne();

                defaultCity = new SharedPreferencesHelper(this).GetKey<string>(SharedPreferencesKey.weatherKey.ToString());

                var adapter = new ArrayAdapter<string>(this, Resource.Layout.spinner_item, ((RayApplication)Application).weatherCities);
                adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                currentLocation.Adapter = adapter;

                // With no saved city, the first listed one is used; IndexOf yields -1 when a name
                // isn't in the list, including null from an empty list.
                if (!string.IsNullOrEmpty(defaultCity))
                {
                    currentLocation.SetSelection(((RayApplication)Application).weatherCities.IndexOf(defaultCity));
                }
                else
                {
                    defaultCity = ((RayApplication)Application).weatherCities.FirstOrDefault();
                    currentLocation.SetSelection(((RayApplication)Application).weatherCities.IndexOf(defaultCity));
                }

                // LoadForecastByCity is called only from this handler, so the forecast appears
                // only once a selection event fires.
                currentLocation.ItemSelected += (s, e) =>
                {
                    ShowLoading(true);
                    // Saves the choice and then reads it back, so defaultCity follows the stored
                    // value.
                    new SharedPreferencesHelper(this).SaveKey(SharedPreferencesKey.weatherKey.ToString(), currentLocation.SelectedItem.ToString());
                    defaultCity = new SharedPreferencesHelper(this).GetKey<string>(SharedPreferencesKey.weatherKey.ToString());
                    txtSelectedLocation.Text = currentLocation.SelectedItem.ToString();

                    LoadForecastByCity();
                };

                imgDropdown.Click += (sender, e) =>
                {
                    // The arrow icon opens the spinner's list as if the spinner itself were
                    // tapped.
                    currentLocation.PerformClick();
                };

                DateTime dateTime = DateTime.Now;
                // Weekday name, day number, "de", month name, a comma and the year; the names
                // follow the current culture.
                txtCurrentDate.Text = $"{dateTime.ToString("dddd")} {dateTime.Day} de {dateTime.ToString("MMMM")}, {dateTime.Year}";
            }
            catch
            {
                // Any exception in setup lands here. With ModalType.Custom, ShowModal adds only an
                // accept button with an empty handler, so the activity stays open after the dialog
                // closes.
                var modalHelper = new ModalHelper()
                {
                    Context = this,
                    Message = this.GetString(Resource.String.NoConnectionMessage),
                    Title = this.GetString(Resource.String.NoConnectionTitle),
                    NegativeAction = () =>
                    {
                        Finish();
                    },
                    PositiveAction = null,
                    WithNegative = false,
                    WithPositive = true,
                    ModalType = ModalType.Custom
                };

                modalHelper.ShowModal();
            }
        }

        /// <summary>
        /// Fetches the forecast for defaultCity and fills today's panel plus the next three days;
        /// it runs after each spinner selection while the loading view shows.
        /// </summary>
        private void LoadForecastByCity()
        {
            // Handler() binds to the calling thread's looper, here the UI thread, so the body runs
            // there 500 ms later and reads defaultCity at that moment, not when posted.
            new Handler().PostDelayed(() =>
            {
                var resetEvent = new ManualResetEvent(false);
                ThreadPool.QueueUserWorkItem(arg =>
                {
                    this.weatherForecast = new WeatherService().GetByCity(this.defaultCity);
                    resetEvent.Set();
                });
                // Blocks the UI thread until the fetch finishes, so the views below can be set
                // directly from this thread.
                resetEvent.WaitOne();

                // A failed request keeps the panel as it was.
                if (weatherForecast == null || !weatherForecast.Any())
                {
                    HideLoading();
                    return;
                }

                txtSeparator.Text = " | ";
                // The first entry is treated as today.
                var currentDayAndTemperature = this.weatherForecast.FirstOrDefault();
                // Math.Ceiling rounds toward positive infinity: 21.2 shows 22° and -3.7 shows -3°.
                txtCurrentTemperature.Text = $"{Math.Ceiling(currentDayAndTemperature.CurrentTemperature)}°";
                txtMaximumTemperature.Text = $"MAX {Math.Ceiling(currentDayAndTemperature.Maximum)}°";
                txtMinimumTemperature.Text = $"MIN {Math.Ceiling(currentDayAndTemperature.Minimum)}°";
                txtDescription.Text = currentDayAndTemperature.Description.FirstCharToUpper();
                txt_winds.Text = "Vientos: " + currentDayAndTemperature.WindSpeed;
                // Glide loads the icon asynchronously; the text above is already set.
                Glide.With(this).Load(currentDayAndTemperature.ImageUrl).Into(imgMainWeatherIcon);

                // Days are matched by calendar date, so time of day is ignored; with several
                // entries for tomorrow, the first in list order wins, and if none matches the slot
                // keeps its previous content.
                var weatherOne = weatherForecast.Where(x => x.DayAndDate.Date == DateTime.Now.Date.AddDays(1)).FirstOrDefault();
                if (weatherOne != null)
                {
                    txtPredictionDayOne.Text = weatherOne.DayOfWeek.FirstCharToUpper();
                    txtPredictionTemperatureOne.Text = $"{Math.Ceiling(weatherOne.CurrentTemperature)}°";
                    Glide.With(this).Load(weatherOne.ImageUrl).Into(imgPredictionImageOne);
                }

                var weatherTwo = weatherForecast.Where(x => x.DayAndDate.Date == DateTime.Now.Date.AddDays(2)).FirstOrDefault();
                if (weatherTwo != null)
                {
                    txtPredictionDayTwo.Text = weatherTwo.DayOfWeek.FirstCharToUpper();
                    txtPredictionTemperatureTwo.Text = $"{Math.Ceiling(weatherTwo.CurrentTemperature)}°";
                    Glide.With(this).Load(weatherTwo.ImageUrl).Into(imgPredictionImageTwo);
                }

                var weatherThree = weatherForecast.Where(x => x.DayAndDate.Date == DateTime.Now.Date.AddDays(3)).FirstOrDefault();
                if (weatherThree != null)
                {
                    txtPredictionDayThree.Text = weatherThree.DayOfWeek.FirstCharToUpper();
                    txtPredictionTemperatureThree.Text = $"{Math.Ceiling(weatherThree.CurrentTemperature)}°";
                    Glide.With(this).Load(weatherThree.ImageUrl).Into(imgPredictionImageThree);
                }

                // Pairs with ShowLoading in the selection handler; the early return above hides it
                // too.
                HideLoading();
            }, 500);


        }

        public override void OnBackPressed()
        {
            // Finish runs first, then the base back handling, and the override sets the closing
            // transition: fade in for the screen below, popup exit for this one.
            Finish();
            base.OnBackPressed();
            OverridePendingTransition(Resource.Animation.abc_fade_in, Resource.Animation.abc_popup_exit);
        }
    }
}
