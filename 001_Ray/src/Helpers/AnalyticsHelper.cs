/*
 * Logs a Firebase Analytics select-content event naming a screen, but only while
 * AppSettings.EnableAnalytics is true; with it off, TrackScreen does nothing.
 */
using Android.OS;
using Android.Content;
using Firebase.Analytics;
using Ray.Common;

namespace Ray.Helpers
{
    public  static class AnalyticsHelper
    {
        public static void TrackScreen(Context context, string screenName)
        {
            if (AppSettings.EnableAnalytics)
            {
                Bundle bundle = new Bundle();
                // The item id is fixed at "1", so screens differ only by item name.
                bundle.PutString(FirebaseAnalytics.Param.ItemId, "1");
                bundle.PutString(FirebaseAnalytics.Param.ItemName, screenName);
                FirebaseAnalytics.GetInstance(context).LogEvent(FirebaseAnalytics.Event.SelectContent, bundle);
            }
        }
    }
}
