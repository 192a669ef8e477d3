// Stand-in of an Android device: it starts the app as Android would, turns a user's typed
// commands into touches, keys and menu choices, runs the main looper after each, and prints
// what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager.Widget;
using Wdullaer.MaterialDateTimePicker.Date;

namespace Phone
{
    public class Device
    {
        readonly Assembly app;
        int requestsShown;

        public Device(Assembly app)
        {
            this.app = app;
        }

        /// <summary>
        /// Starts the app on a device set to Spanish.
        /// </summary>
        public string Start()
        {
            CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = CultureInfo.GetCultureInfo("es-MX");
            ActivityThread.Launch(app);
            requestsShown = 0;
            return Screen();
        }

        /// <summary>
        /// Carries out one command and returns the screen after it. A command that fits nothing
        /// on the screen says so; what the app throws goes on up, as a crash.
        /// </summary>
        public string Run(string command)
        {
            var words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (ActivityThread.Current == null) return Screen();
            try
            {
                switch (words[0])
                {
                    case "tap":
                        Tap(words[1], words.Length > 2 ? int.Parse(words[2]) : 0);
                        break;
                    case "type":
                        Find<TextView>(words[1], 0).Text = string.Join(" ", words.Skip(2));
                        break;
                    case "pick":
                        Find<Spinner>(words[1], 0).SetSelection(int.Parse(words[2]));
                        break;
                    case "page":
                        Find<ViewPager>(words[1], 0).CurrentItem = int.Parse(words[2]);
                        break;
                    case "scroll":
                        var scrolled = Find<View>(words[1], 0);
                        (scrolled as RecyclerView)?.ScrollToEnd();
                        (scrolled as NestedScrollView)?.ScrollBy(0, 1000);
                        break;
                    case "drag":
                        Drag(Find<View>(words[1], 0), float.Parse(words[2], CultureInfo.InvariantCulture));
                        break;
                    case "menu":
                        ChooseMenu(string.Join(" ", words.Skip(1)));
                        break;
                    case "dialog":
                        var dialog = ActivityThread.Dialogs.OfType<AlertDialog>().LastOrDefault() ?? throw new ArgumentException("No hay un diálogo abierto.");
                        dialog.GetButton((int)(words[1] == "positive" ? DialogButtonType.Positive : DialogButtonType.Negative))?.PerformClick();
                        break;
                    case "date":
                        var picker = ActivityThread.Dialogs.OfType<DatePickerDialog>().LastOrDefault() ?? throw new ArgumentException("No hay un calendario abierto.");
                        picker.Pick(DateTime.ParseExact(words[1], "yyyy-MM-dd", CultureInfo.InvariantCulture));
                        break;
                    case "back":
                        ActivityThread.Current?.OnBackPressed();
                        break;
                    case "screen":
                        break;
                    default:
                        throw new ArgumentException("Orden desconocida: " + words[0]);
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                return e.Message;
            }

            // Messages the app posted to the main looper during the command are handled here,
            // after the command, whereas on Android the main thread's looper handles them
            // continuously as they arrive. A command rejected above returns before this line, so
            // anything it posted waits for the next command.
            Looper.MainLooper.RunPending();
            return Screen();
        }

        void Tap(string id, int index)
        {
            var activity = ActivityThread.Current;
            if (id == "home" && activity is AppCompatActivity compat && compat.SupportActionBar.HomeAsUp)
            {
                activity.OnOptionsItemSelected(new MenuItem(Android.Resource.Id.Home, id));
                return;
            }

            // A button with no id is tapped by its text.
            var view = Views(activity.ContentView).FirstOrDefault(v => v is Button b && v.Id == View.NoId && b.Text.Equals(id, StringComparison.OrdinalIgnoreCase))
                ?? (Find<View>(id, 0) is RecyclerView list ? list.GetChildAt(index) : Find<View>(id, index));
            view.PerformClick();
        }

        /// <summary>
        /// A finger down on the view, moved by dy, then lifted.
        /// </summary>
        static void Drag(View view, float dy)
        {
            const float y = 500;
            view.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, 0, y, 0));
            view.DispatchTouchEvent(MotionEvent.Obtain(0, 100, MotionEventActions.Move, 0, y + dy, 0));
            view.DispatchTouchEvent(MotionEvent.Obtain(0, 200, MotionEventActions.Up, 0, y + dy, 0));
        }

        static void ChooseMenu(string title)
        {
            var activity = ActivityThread.Current;
            // A new menu is filled by OnCreateOptionsMenu on every choice, and
            // OnPrepareOptionsMenu is never called. Android instead keeps the created menu until
            // it is invalidated and calls onPrepareOptionsMenu before showing it, so changes an
            // activity makes there are not seen here.
            var menu = new Menu();
            activity.OnCreateOptionsMenu(menu);
            var item = menu.Items.FirstOrDefault(i => i.Title.Equals(title, StringComparison.OrdinalIgnoreCase))
                ?? throw new ArgumentException("El menú tiene: " + string.Join(", ", menu.Items.Select(i => i.Title)));
            activity.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// The index-th shown view with that id, depth first.
        /// </summary>
        public static T Find<T>(string id, int index) where T : View
        {
            // On Android, Resources.System gives access to framework resources only, so an app's
            // own view ids would not be found through it. Here every id is looked up in it by
            // name, with no package given.
            var resId = Resources.System.GetIdentifier(id, "id", null);
            var found = Views(ActivityThread.Current?.ContentView).Where(v => v.Id == resId).ElementAtOrDefault(index);
            return found as T ?? throw new ArgumentException($"No hay {id}{(index > 0 ? " " + index : "")} en pantalla.");
        }

        /// <summary>
        /// The shown views, depth first; intoLists also walks the rows of lists.
        /// </summary>
        static IEnumerable<View> Views(View view, bool intoLists = true)
        {
            if (view == null || view.Visibility != ViewStates.Visible) yield break;
            yield return view;
            if (view is ViewGroup group && (intoLists || !(view is RecyclerView)))
            {
                for (var i = 0; i < group.ChildCount; i++)
                {
                    foreach (var child in Views(group.GetChildAt(i), intoLists)) yield return child;
                }
            }
        }

        public string Screen()
        {
            var activity = ActivityThread.Current;
            if (activity == null) return "(la app está cerrada)";

            var lines = new List<string>();
            var bar = (activity as AppCompatActivity)?.SupportActionBar;
            lines.Add($"== {activity.GetType().Name}" + (bar != null && bar.IsShowing ? $": {(bar.HomeAsUp ? "← " : "")}{bar.Title}" : " (sin barra)"));
            foreach (var view in Views(activity.ContentView, false))
            {
                var line = Describe(view, false);
                if (line != null) lines.Add(line);
                if (view is RecyclerView list)
                {
                    for (var i = 0; i < list.ChildCount; i++)
                    {
                        lines.Add($"  [{i}] " + string.Join(" · ", Views(list.GetChildAt(i)).Select(v => Describe(v, true)?.Trim()).Where(l => !string.IsNullOrEmpty(l))));
                    }
                }
            }
            foreach (var dialog in ActivityThread.Dialogs)
            {
                lines.Add(dialog switch
                {
                    ProgressDialog _ => "(cargando…)",
                    AlertDialog alert => $"[diálogo] {alert.Title}: {alert.Message}" + string.Concat(new[] { DialogButtonType.Positive, DialogButtonType.Negative }
                        .Select(w => alert.GetButton((int)w)).Where(b => b != null).Select(b => $" [{b.Text}]")),
                    DatePickerDialog picker => "[calendario] fechas que ofrece: " + string.Join(", ", picker.SelectableDays.Select(d => d.ToString("yyyy-MM-dd"))),
                    _ => null
                });
            }
            foreach (var request in ActivityThread.SystemRequests.Skip(requestsShown))
            {
                var shared = request.Extras.Get(Intent.ExtraIntent) as Intent;
                lines.Add(shared != null ? $"(el sistema comparte: {shared.Extras.GetString(Intent.ExtraText)})" : $"(el sistema abre: {request.Data})");
            }
            requestsShown = ActivityThread.SystemRequests.Count;
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>
        /// One line for a view that shows something, or null. In a list row only the text shows,
        /// and the images that no address was loaded into, such as the video mark, by their id.
        /// </summary>
        static string Describe(View view, bool inRow)
        {
            var name = view.Id == View.NoId ? null : Name(view.Id);
            string text;
            switch (view)
            {
                case RecyclerView _:
                    return name + ":";
                case ViewPager pager:
                    text = $"página {pager.CurrentItem + 1} de {pager.Adapter?.Count ?? 0}";
                    break;
                case Spinner spinner:
                    var items = Enumerable.Range(0, spinner.Adapter?.Count ?? 0).Select(i => spinner.Adapter.GetItem(i));
                    text = $"{spinner.SelectedItem} ▾ ({string.Join(", ", items)})";
                    break;
                case CompoundButton box:
                    text = $"[{(box.Checked ? "x" : " ")}] {box.Text}";
                    break;
                case Button button when name == null:
                    return button.Text.Length > 0 ? $"[{button.Text}]" : null;
                case TextView label:
                    if (label.Text.Length == 0 && (inRow || name == null)) return null;
                    text = label.Text + (label.CurrentTextColor != 0 ? $" (#{label.CurrentTextColor & 0xFFFFFF:X6})" : "");
                    break;
                case VideoView video:
                    text = $"{video.VideoUri}{(video.IsPlaying ? " (reproduciendo)" : "")}";
                    break;
                case ImageView image:
                    if (inRow) return image.LoadedUrl == null ? name : null;
                    if (name == null) return null;
                    text = image.LoadedUrl ?? "(imagen)";
                    break;
                case WebView web:
                    text = web.Data;
                    break;
                default:
                    return null;
            }
            return inRow || name == null ? text : $"{name}: {text}";
        }

        static string Name(int id)
        {
            try
            {
                return Resources.System.GetResourceEntryName(id);
            }
            catch (Resources.NotFoundException)
            {
                return "#" + id;
            }
        }
    }
}
