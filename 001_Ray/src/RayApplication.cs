/*
 * Sets up the app when it starts: it initialises OneSignal with the handler for opened
 * notifications, stores this install's player id when OneSignal reports it, and loads the section
 * colours and the app menu into static lists before OnCreate returns. MainActivity builds its
 * category menu from appMenu. The weather cities load only when SetAllowedCities is called.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Android.App;
using Android.Runtime;
using Com.OneSignal;
using Ray.Common;
using Ray.Models.Models.Menu;
using Ray.Models.Models.Theme;
using Ray.Notifications;
using Ray.Services.Api;

namespace Ray
{
    [Application]
    public class RayApplication : Application
    {
        /// <summary>
        /// Holds whatever ThemeService returns; no fallback is applied here.
        /// </summary>
        public static List<SectionsColor> CategoriesColor;
        /// <summary>
        /// Starts empty and stays non-null, because a null menu or null Items falls back to an
        /// empty list.
        /// </summary>
        public static List<MenuItemModel> appMenu = new List<MenuItemModel>();
        public List<string> weatherCities = new List<string>();

        public RayApplication(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        /// <summary>
        /// The OneSignal id of this install, to which notification topics are sent.
        /// </summary>
        public string OneSignalUserId { get; set; }

        public override void OnCreate()
        {
            base.OnCreate();

            OneSignal.Current.StartInit(AppSettings.OneSignalAppId)
                .HandleNotificationOpened(NotificationHandler.HandleNotificationOpened)
                .EndInit();
            // This callback can arrive after OnCreate, so OneSignalUserId is null until it does.
            OneSignal.Current.IdsAvailable((playerID, pushToken) =>
            {
                OneSignalUserId = playerID;
            });

            // The sections' colours and the menu are read once, before the first screen shows.
            var resetEvent = new ManualResetEvent(false);
            // Runs on a pool thread while OnCreate waits, so both lists are set before any
            // activity is created.
            ThreadPool.QueueUserWorkItem(arg =>
            {
                CategoriesColor = new ThemeService().GetAll();
                appMenu = new MenuService().GetByCategory(AppSettings.MenuId)?.Items ?? new List<MenuItemModel>();
                resetEvent.Set();
            });
            resetEvent.WaitOne();
        }

        public void SetAllowedCities()
        {
            // Runs on the caller's thread; a null answer becomes an empty list.
            weatherCities = new WeatherService().GetCities() ?? new List<string>();
        }
    }
}
