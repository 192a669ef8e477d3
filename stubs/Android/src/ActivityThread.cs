// Stand-in of the part of Android that runs an app: it creates the [Application], starts the
// MainLauncher activity, keeps the back stack and the shown dialogs, and records what the
// system was asked to open or share. The Phone and the tests drive the app through it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public static class ActivityThread
    {
        static Dictionary<string, SharedPreferences> preferences = new Dictionary<string, SharedPreferences>();

        public static Assembly AppAssembly { get; private set; }
        public static Application Application { get; private set; }

        /// <summary>
        /// The back stack, the shown activity last.
        /// </summary>
        public static List<Activity> Activities { get; } = new List<Activity>();
        public static Activity Current => Activities.LastOrDefault();

        /// <summary>
        /// Shown dialogs and dialog fragments, the newest last.
        /// </summary>
        public static List<Java.Lang.Object> Dialogs { get; } = new List<Java.Lang.Object>();

        /// <summary>
        /// Intents with no activity of the app's own: what the system was asked to open or share.
        /// </summary>
        public static List<Intent> SystemRequests { get; } = new List<Intent>();

        /// <summary>
        /// Starts the app as on a fresh install: its Application, then its MainLauncher activity.
        /// </summary>
        public static void Launch(Assembly app)
        {
            Activities.Clear();
            Dialogs.Clear();
            SystemRequests.Clear();
            preferences = new Dictionary<string, SharedPreferences>();
            Looper.MainLooper = new Looper();
            Com.OneSignal.OneSignal.Current = new Com.OneSignal.OneSignal();
            AppAssembly = app;
            Resources.System = new Resources(app);

            var types = app.GetTypes();
            var applicationType = types.Single(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
            Application = (Application)Activator.CreateInstance(applicationType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            Application.OnCreate();
            var launcher = types.Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            StartActivity(new Intent(Application, launcher));
            Looper.MainLooper.RunPending();
        }

        internal static void StartActivity(Intent intent)
        {
            if (intent.Component == null)
            {
                SystemRequests.Add(intent);
                return;
            }

            new Handler().Post(() =>
            {
                var activity = (Activity)Activator.CreateInstance(intent.Component);
                activity.Intent = intent;
                Activities.Add(activity);
                activity.PerformCreate();
                if (!activity.IsFinishing)
                {
                    activity.PerformResume();
                }
            });
        }

        internal static void Remove(Activity activity)
        {
            var wasShown = activity == Current;
            Activities.Remove(activity);
            Dialogs.RemoveAll(d => (d as Dialog)?.Context == activity);
            if (wasShown && Current != null)
            {
                Current.PerformResume();
            }
        }

        internal static ISharedPreferences Preferences(string name)
        {
            if (!preferences.TryGetValue(name, out var found))
            {
                preferences[name] = found = new SharedPreferences();
            }
            return found;
        }
    }
}
