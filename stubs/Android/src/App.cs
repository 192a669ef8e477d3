// Stand-in of Android's application model (Android.App, Android.Content, Android.OS,
// Android.Runtime): activities, intents, bundles, the main looper, dialogs and preferences.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Unspecified = -1,
        Portrait = 1
    }
}

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string ActivityService = "activity";

        public Resources Resources => Resources.System;

        public string GetString(int resId)
        {
            return Resources.GetString(resId);
        }

        public Drawable GetDrawable(int id)
        {
            return new Drawable(Resources.GetResourceEntryName(id));
        }

        /// <summary>
        /// An explicit intent starts its activity once the running work is done; any other is
        /// handed to the system, which records it.
        /// </summary>
        public void StartActivity(Intent intent)
        {
            ActivityThread.StartActivity(intent);
        }

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            return ActivityThread.Preferences(name);
        }

        public Java.Lang.Object GetSystemService(string name)
        {
            // Any name but the activity service gives null in this stub. Android returns the
            // matching system service.
            return name == ActivityService ? new ActivityManager() : null;
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000
    }

    public enum FileCreationMode
    {
        Private = 0
    }

    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public Intent(string action, Android.Net.Uri uri = null)
        {
            Action = action;
            Data = uri;
        }

        public Type Component { get; }
        public string Action { get; }
        public Android.Net.Uri Data { get; }
        public string MimeType { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public Bundle Extras { get; } = new Bundle();

        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, int value) => Put(name, value);

        Intent Put(string name, object value)
        {
            Extras.Put(name, value);
            return this;
        }

        public int GetIntExtra(string name, int defaultValue)
        {
            return Extras.Get(name) is int value ? value : defaultValue;
        }

        public string GetStringExtra(string name)
        {
            return Extras.GetString(name);
        }

        public Intent SetType(string type)
        {
            MimeType = type;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            return new Intent(ActionChooser).Put(ExtraIntent, target).Put(ExtraTitle, title);
        }
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        void Apply();
    }

    /// <summary>
    /// One app's preferences; an editor's changes land on Apply.
    /// </summary>
    internal class SharedPreferences : ISharedPreferences
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public string GetString(string key, string defValue) => values.TryGetValue(key, out var value) ? (string)value : defValue;
        public bool GetBoolean(string key, bool defValue) => values.TryGetValue(key, out var value) ? (bool)value : defValue;
        public ISharedPreferencesEditor Edit() => new Editor(this);

        class Editor : ISharedPreferencesEditor
        {
            readonly SharedPreferences preferences;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();

            public Editor(SharedPreferences preferences)
            {
                this.preferences = preferences;
            }

            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);

            ISharedPreferencesEditor Put(string key, object value)
            {
                changes[key] = value;
                return this;
            }

            /// <summary>
            /// Writes to memory only, so values last until the next Launch. Android also saves them
            /// to disk.
            /// </summary>
            public void Apply()
            {
                foreach (var change in changes)
                {
                    preferences.values[change.Key] = change.Value;
                }
            }
        }
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void PutString(string key, string value) => Put(key, value);
        public string GetString(string key) => Get(key) as string;
        public object Get(string key) => values.TryGetValue(key, out var value) ? value : null;
        internal void Put(string key, object value) => values[key] = value;
    }

    public class Handler : Java.Lang.Object
    {
        public bool Post(Action action)
        {
            return PostDelayed(action, 0);
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            Looper.MainLooper.Enqueue(action, delayMillis);
            return true;
        }
    }

    /// <summary>
    /// The main thread's queue. The host runs it; its clock jumps to each piece of work in order
    /// of time, so delays cost no real time.
    /// </summary>
    public sealed class Looper : Java.Lang.Object
    {
        readonly List<(long time, long order, Action action)> queue = new List<(long, long, Action)>();
        long now, order;

        public static Looper MainLooper { get; internal set; } = new Looper();

        internal void Enqueue(Action action, long delayMillis)
        {
            lock (queue) queue.Add((now + delayMillis, order++, action));
        }

        /// <summary>
        /// Runs the queued work, and what it queues, until none is left.
        /// </summary>
        public void RunPending()
        {
            while (true)
            {
                (long time, long order, Action action) next;
                lock (queue)
                {
                    if (queue.Count == 0) return;
                    next = queue.OrderBy(x => x.time).ThenBy(x => x.order).First();
                    queue.Remove(next);
                    now = Math.Max(now, next.time);
                }
                next.action();
            }
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    public class Application : Context
    {
        public Application(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        public static Context Context => ActivityThread.Application;

        public virtual void OnCreate()
        {
        }
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; }
        public Application Application => ActivityThread.Application;
        public bool IsFinishing { get; private set; }
        public LayoutInflater LayoutInflater => LayoutInflater.From(this);
        public MenuInflater MenuInflater => new MenuInflater(this);
        public FragmentManager FragmentManager { get; } = new FragmentManager();

        /// <summary>
        /// The view that SetContentView made: what the window shows.
        /// </summary>
        public View ContentView { get; private set; }

        internal void PerformCreate() => OnCreate(null);
        internal void PerformResume() => OnResume();

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu)
        {
            return false;
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item)
        {
            return false;
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        /// <summary>
        /// The activity leaves the back stack once the running work is done.
        /// </summary>
        public void Finish()
        {
            if (!IsFinishing)
            {
                IsFinishing = true;
                new Handler().Post(() => ActivityThread.Remove(this));
            }
        }

        public void SetContentView(int layoutResID)
        {
            ContentView = LayoutInflater.Inflate(layoutResID, null);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return ContentView?.FindViewById<T>(id);
        }

        public View FindViewById(int id)
        {
            return FindViewById<View>(id);
        }

        /// <summary>
        /// Does nothing in this stub. Android plays the given enter and exit animations.
        /// </summary>
        public void OverridePendingTransition(int enterAnim, int exitAnim)
        {
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
    }

    public class ActivityManager : Java.Lang.Object
    {
        public void GetMemoryInfo(MemoryInfo outInfo)
        {
            // Fills only TotalMem, using the memory the .NET runtime reports as available to this
            // process. On Android, TotalMem is the device's total memory.
            outInfo.TotalMem = GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
        }

        public class MemoryInfo : Java.Lang.Object
        {
            public long TotalMem { get; set; }
        }
    }

    public class Dialog : Java.Lang.Object
    {
        public Dialog(Context context)
        {
            Context = context;
        }

        public Context Context { get; }
        public bool IsShowing { get; private set; }

        public virtual void Show()
        {
            if (!IsShowing)
            {
                IsShowing = true;
                ActivityThread.Dialogs.Add(this);
            }
        }

        public void Dismiss()
        {
            IsShowing = false;
            ActivityThread.Dialogs.Remove(this);
        }

        /// <summary>
        /// Ignored in this stub. On Android, this flag decides whether the Back key can close the
        /// dialog.
        /// </summary>
        public void SetCancelable(bool flag)
        {
        }
    }

    public class AlertDialog : Dialog
    {
        readonly List<(int which, string text, EventHandler<DialogClickEventArgs> handler)> buttons = new List<(int, string, EventHandler<DialogClickEventArgs>)>();
        Button positive, negative;

        public AlertDialog(Context context) : base(context)
        {
        }

        public string Title { get; set; }
        public string Message { get; private set; }

        public void SetMessage(string message)
        {
            Message = message;
        }

        /// <summary>
        /// The buttons exist once shown; GetButton gives null for one that was not set. A click runs
        /// the handler, then closes the dialog.
        /// </summary>
        public override void Show()
        {
            positive = NewButton(DialogButtonType.Positive);
            negative = NewButton(DialogButtonType.Negative);
            base.Show();
        }

        Button NewButton(DialogButtonType which)
        {
            Button button = null;
            // Each registration of the same button type attaches its handler to one shared button
            // and overwrites the text. So a second SetPositiveButton keeps the first handler as
            // well, whereas on Android the later call replaces the earlier one.
            foreach (var set in buttons.Where(b => b.which == (int)which))
            {
                button ??= new Button(Context);
                button.Text = set.text;
                button.Click += (sender, e) =>
                {
                    set.handler?.Invoke(this, new DialogClickEventArgs(set.which));
                    Dismiss();
                };
            }
            return button;
        }

        public Button GetButton(int whichButton)
        {
            return whichButton == (int)DialogButtonType.Positive ? positive : whichButton == (int)DialogButtonType.Negative ? negative : null;
        }

        public class Builder
        {
            readonly AlertDialog dialog;

            public Builder(Context context, int themeResId)
            {
                dialog = new AlertDialog(context);
            }

            public Builder SetTitle(string title)
            {
                dialog.Title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                dialog.SetMessage(message);
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.buttons.Add(((int)DialogButtonType.Positive, text, handler));
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.buttons.Add(((int)DialogButtonType.Negative, text, handler));
                return this;
            }

            /// <summary>
            /// Returns the same dialog on every call, and the theme passed to the constructor is
            /// ignored. Android's builder creates a new themed dialog on each call.
            /// </summary>
            public AlertDialog Create()
            {
                return dialog;
            }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context)
        {
        }
    }
}
