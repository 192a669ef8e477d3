// Plain stand-ins of the Android libraries the app imports: Glide records the address on the
// ImageView and calls the request listener; analytics records its events; OneSignal records its
// init, handler and subscription and gives an install id; the date picker keeps its selectable
// days; the tooltip manager shows a tooltip as a view in its root; TimeAgo hands on to Humanizer.
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Humanizer;

namespace BumpTech.GlideLib
{
    using BumpTech.GlideLib.Load;
    using BumpTech.GlideLib.Requests;

    public static class Glide
    {
        public static RequestManager With(Context context) => new RequestManager();
    }

    public class RequestManager : Java.Lang.Object
    {
        public RequestBuilder Load(string model) => new RequestBuilder(model);
    }

    public class RequestBuilder : Java.Lang.Object
    {
        readonly string model;
        IRequestListener listener;

        internal RequestBuilder(string model)
        {
            this.model = model;
        }

        public RequestBuilder Listener(IRequestListener requestListener)
        {
            listener = requestListener;
            return this;
        }

        /// <summary>
        /// Runs at once and always succeeds. The listener gets a null resource and target, the
        /// model string and DataSource.Remote, and OnLoadFailed is never called; real Glide loads
        /// asynchronously and passes the loaded drawable.
        /// </summary>
        public void Into(ImageView view)
        {
            view.LoadedUrl = model;
            listener?.OnResourceReady(null, model, null, DataSource.Remote, true);
        }
    }
}

namespace BumpTech.GlideLib.Load
{
    public enum DataSource
    {
        Local,
        Remote
    }
}

namespace BumpTech.GlideLib.Load.Engines
{
    public class GlideException : Exception
    {
    }
}

namespace BumpTech.GlideLib.Requests.Target
{
    public interface ITarget
    {
    }
}

namespace BumpTech.GlideLib.Requests
{
    using BumpTech.GlideLib.Load.Engines;
    using BumpTech.GlideLib.Requests.Target;

    public interface IRequestListener
    {
        bool OnLoadFailed(GlideException e, Java.Lang.Object model, ITarget target, bool isFirstResource);
        bool OnResourceReady(Java.Lang.Object resource, Java.Lang.Object model, ITarget target, BumpTech.GlideLib.Load.DataSource dataSource, bool isFirstResource);
    }
}

namespace ImageViews.Photo
{
    public class PhotoView : ImageView
    {
        public PhotoView(Context context, IAttributeSet attrs = null) : base(context)
        {
        }
    }
}

namespace Firebase.Analytics
{
    public class FirebaseAnalytics : Java.Lang.Object
    {
        static readonly FirebaseAnalytics instance = new FirebaseAnalytics();

        /// <summary>
        /// Each logged event's name and bundle.
        /// </summary>
        public List<(string name, Bundle parameters)> Events { get; } = new List<(string, Bundle)>();

        public static FirebaseAnalytics GetInstance(Context context) => instance;

        public void LogEvent(string name, Bundle parameters)
        {
            lock (Events) Events.Add((name, parameters));
        }

        public static class Event
        {
            public const string SelectContent = "select_content";
        }

        public static class Param
        {
            public const string ItemId = "item_id";
            public const string ItemName = "item_name";
        }
    }
}

namespace Com.OneSignal.Abstractions
{
    public class OSNotificationOpenedResult
    {
    }
}

namespace Com.OneSignal
{
    using Com.OneSignal.Abstractions;

    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public delegate void IdsAvailableCallback(string playerID, string pushToken);

    public class OneSignal
    {
        public static OneSignal Current { get; internal set; } = new OneSignal();

        public string AppId { get; private set; }
        public NotificationOpened OpenedHandler { get; private set; }
        public bool Subscribed { get; private set; } = true;

        /// <summary>
        /// This install's id, as OneSignal gives it once registered.
        /// </summary>
        public string InstallId { get; } = Guid.NewGuid().ToString();

        public Builder StartInit(string appId)
        {
            AppId = appId;
            return new Builder(this);
        }

        public void IdsAvailable(IdsAvailableCallback callback)
        {
            callback(InstallId, null);
        }

        public void SetSubscription(bool enable)
        {
            Subscribed = enable;
        }

        public class Builder
        {
            readonly OneSignal oneSignal;

            internal Builder(OneSignal oneSignal)
            {
                this.oneSignal = oneSignal;
            }

            public Builder HandleNotificationOpened(NotificationOpened handler)
            {
                oneSignal.OpenedHandler = handler;
                return this;
            }

            /// <summary>
            /// Empty here; in the OneSignal SDK, EndInit is what starts the SDK with the settings
            /// given to the builder.
            /// </summary>
            public void EndInit()
            {
            }
        }
    }
}

namespace FR.Ganfra.Materialspinner
{
    public class MaterialSpinner : Spinner
    {
        public MaterialSpinner(Context context, IAttributeSet attrs = null) : base(context)
        {
        }
    }
}

namespace Wdullaer.MaterialDateTimePicker.Date
{
    /// <summary>
    /// Keeps the days it offers; a picked date goes to its listener with a zero-based month.
    /// </summary>
    public class DatePickerDialog : Java.Lang.Object
    {
        IOnDateSetListener listener;

        public List<DateTime> SelectableDays { get; } = new List<DateTime>();

        /// <summary>
        /// The year, month and day are ignored, so no starting date is kept, unlike the library,
        /// which opens the picker on them.
        /// </summary>
        public static DatePickerDialog NewInstance(IOnDateSetListener callBack, int year, int monthOfYear, int dayOfMonth)
        {
            return new DatePickerDialog { listener = callBack };
        }

        public void SetSelectableDays(Java.Util.Calendar[] selectableDays)
        {
            SelectableDays.Clear();
            foreach (var day in selectableDays)
            {
                SelectableDays.Add(new DateTime(day.Get(Java.Util.CalendarField.Year), day.Get(Java.Util.CalendarField.Month) + 1, day.Get(Java.Util.CalendarField.DayOfMonth)));
            }
        }

        public void Show(Android.App.FragmentManager manager, string tag)
        {
            Android.App.ActivityThread.Dialogs.Add(this);
        }

        /// <summary>
        /// The user picks a date and the picker closes.
        /// </summary>
        public void Pick(DateTime date)
        {
            Android.App.ActivityThread.Dialogs.Remove(this);
            listener.OnDateSet(this, date.Year, date.Month - 1, date.Day);
        }

        public interface IOnDateSetListener
        {
            void OnDateSet(DatePickerDialog view, int year, int monthOfYear, int dayOfMonth);
        }
    }
}

namespace Com.Tomergoldst.Tooltips
{
    public class ToolTip : Java.Lang.Object
    {
        public const int PositionAbove = 0;
        public const int PositionBelow = 1;

        public Context Context { get; private set; }
        public View AnchorView { get; private set; }
        public ViewGroup RootView { get; private set; }
        public string Message { get; private set; }
        public int Position { get; private set; }

        public class Builder
        {
            readonly ToolTip toolTip = new ToolTip();

            public Builder(Context context, View anchorView, ViewGroup root, string message, int position)
            {
                toolTip.Context = context;
                toolTip.AnchorView = anchorView;
                toolTip.RootView = root;
                toolTip.Message = message;
                toolTip.Position = position;
            }

            public ToolTip Build() => toolTip;
        }
    }

    public class ToolTipsManager : Java.Lang.Object
    {
        /// <summary>
        /// Adds the tooltip's text to its root and returns that view.
        /// </summary>
        public View Show(ToolTip toolTip)
        {
            // The position and anchor are ignored and the text is only appended to the root, where
            // the library draws a bubble placed above or below the anchor.
            var view = new TextView(toolTip.Context) { Text = toolTip.Message };
            toolTip.RootView.AddView(view);
            return view;
        }

        public bool Dismiss(View tipView, bool byUser)
        {
            tipView.Parent?.RemoveView(tipView);
            return true;
        }
    }
}

namespace TimeAgo
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Relative time in the culture's language, e.g. "hace 2 horas".
        /// </summary>
        public static string TimeAgo(this DateTime dateTime, CultureInfo culture)
        {
            return dateTime.Humanize(dateTime.Kind == DateTimeKind.Utc, null, culture);
        }
    }
}
