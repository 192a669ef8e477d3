// Stand-in of Android's resources: values (strings, colours, dimensions) come from the app's
// Resources/values/*.xml, layouts and menus are built from Resources/layout and Resources/menu,
// all copied beside the app at build; ids are those of the app's generated Resource class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Util;

namespace Android
{
    /// <summary>
    /// The platform's own resource ids.
    /// </summary>
    public static class Resource
    {
        public static class Id
        {
            public const int Home = 16908332;
        }

        public static class Layout
        {
            public const int SimpleSpinnerDropDownItem = 17367049;
        }
    }
}

namespace Android.Content.Res
{
    [Flags]
    public enum UiMode
    {
        NightNo = 0x10,
        NightYes = 0x20,
        NightMask = 0x30
    }

    public class Configuration : Java.Lang.Object
    {
        public UiMode UiMode { get; set; } = UiMode.NightNo;
    }

    public class Resources : Java.Lang.Object
    {
        // The aapt type of each nested class of the generated Resource class.
        static readonly Dictionary<string, string> types = new Dictionary<string, string>
        {
            { "Animation", "anim" }, { "Array", "array" }, { "Color", "color" }, { "Dimension", "dimen" }, { "Drawable", "drawable" }, { "Id", "id" },
            { "Layout", "layout" }, { "Menu", "menu" }, { "String", "string" }, { "Style", "style" }, { "Transition", "transition" }
        };

        readonly Dictionary<int, (string type, string name)> names = new Dictionary<int, (string, string)>();
        readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static Resources System { get; internal set; }

        public static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        internal Resources(Assembly app)
        {
            var resource = app.GetTypes().Single(t => t.Name == "Resource" && t.DeclaringType == null);
            foreach (var type in resource.GetNestedTypes().Where(t => types.ContainsKey(t.Name)))
            {
                foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
                {
                    var id = (int)field.GetRawConstantValue();
                    names[id] = (types[type.Name], field.Name);
                    ids[types[type.Name] + "/" + field.Name] = id;
                }
            }
            foreach (var element in Directory.GetFiles(Path.Combine(Folder, "values"), "*.xml").SelectMany(f => XDocument.Load(f).Root.Elements()))
            {
                values[element.Name.LocalName + "/" + (string)element.Attribute("name")] = element.Value;
            }
        }

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
        public Configuration Configuration { get; } = new Configuration();

        public string GetResourceEntryName(int resid) => Name(resid).name;

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            // defPackage is ignored and name must be a bare entry name, while Android also accepts
            // "type/name" or "package:type/name" there.
            return ids.TryGetValue(defType + "/" + name, out var id) ? id : 0;
        }

        (string type, string name) Name(int resid)
        {
            return names.TryGetValue(resid, out var name) ? name : throw new NotFoundException("Resource ID #0x" + resid.ToString("x"));
        }

        /// <summary>
        /// The text of any value resource, as Android coerces it.
        /// </summary>
        public string GetString(int id)
        {
            var (type, name) = Name(id);
            // Only \' is unescaped; Android also resolves \", \n, \t and \\, collapses whitespace
            // and strips enclosing double quotes.
            return values.TryGetValue(type + "/" + name, out var value) ? value.Replace("\\'", "'") : throw new NotFoundException(type + "/" + name);
        }

        /// <summary>
        /// A dimension in pixels, e.g. 16dp is 48 at density 3.
        /// </summary>
        public float GetDimension(int id)
        {
            var text = GetString(id);
            var number = float.Parse(new string(text.TakeWhile(c => char.IsDigit(c) || c == '.').ToArray()), global::System.Globalization.CultureInfo.InvariantCulture);
            // Every unit but px is scaled by Density, so sp ignores the font scale and pt, in and
            // mm are handled as dp, while Android converts each unit by its own factor.
            return text.EndsWith("px") ? number : number * DisplayMetrics.Density;
        }

        /// <summary>
        /// The id that "@+id/name" or "@id/name" names.
        /// </summary>
        internal int IdOf(string reference)
        {
            return GetIdentifier(reference.Substring(reference.IndexOf('/') + 1), "id", null);
        }

        /// <summary>
        /// The text of "@string/name", or the text itself.
        /// </summary>
        internal string TextOf(string value)
        {
            return value.StartsWith("@string/") ? GetString(GetIdentifier(value.Substring(8), "string", null)) : value;
        }

        internal XDocument Load(int id)
        {
            var (type, name) = Name(id);
            return XDocument.Load(Path.Combine(Folder, type, name + ".xml"));
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }
}

namespace Android.Views
{
    /// <summary>
    /// Builds views from a layout: each element is the view class of that name (of Android, its
    /// libraries or the app), with its id, text, visibility and checked state.
    /// </summary>
    public class LayoutInflater : Java.Lang.Object
    {
        internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        static readonly Dictionary<string, Type> viewTypes = new Dictionary<string, Type>();
        readonly Context context;

        LayoutInflater(Context context)
        {
            this.context = context;
        }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Build(Resources.System.Load(resource).Root);
            if (attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        View Build(XElement element)
        {
            // Only id, text, visibility, checked and children are read. A tag with no View class
            // of that name, such as include or merge, throws, whereas Android's inflater handles
            // those tags.
            var view = (View)Activator.CreateInstance(ViewType(element.Name.LocalName), context, null);
            var id = (string)element.Attribute(AndroidNs + "id");
            if (id != null)
            {
                view.Id = Resources.System.IdOf(id);
            }
            var text = (string)element.Attribute(AndroidNs + "text");
            if (view is Android.Widget.TextView textView && text != null)
            {
                textView.Text = Resources.System.TextOf(text);
            }
            view.Visibility = (string)element.Attribute(AndroidNs + "visibility") switch { "gone" => ViewStates.Gone, "invisible" => ViewStates.Invisible, _ => ViewStates.Visible };
            if (view is Android.Widget.CompoundButton button)
            {
                button.Checked = (string)element.Attribute(AndroidNs + "checked") == "true";
            }
            foreach (var child in element.Elements())
            {
                ((ViewGroup)view).AddView(Build(child));
            }
            return view;
        }

        static Type ViewType(string tag)
        {
            var name = tag.Split('.').Last();
            lock (viewTypes)
            {
                if (!viewTypes.TryGetValue(tag, out var type))
                {
                    viewTypes[tag] = type = new[] { typeof(View).Assembly, Android.App.ActivityThread.AppAssembly }
                        .SelectMany(a => a.GetTypes())
                        .Single(t => t.Name == name && typeof(View).IsAssignableFrom(t));
                }
                return type;
            }
        }
    }

    public class MenuInflater : Java.Lang.Object
    {
        public MenuInflater(Context context)
        {
        }

        /// <summary>
        /// Adds the menu's items, with their ids and titles, in their order.
        /// </summary>
        public void Inflate(int menuRes, IMenu menu)
        {
            var order = 0;
            foreach (var item in Resources.System.Load(menuRes).Root.Elements())
            {
                // Every item goes in group 0, ordered by its place in the file; Android also reads
                // orderInCategory, icons and showAsAction.
                menu.Add(0, Resources.System.IdOf((string)item.Attribute(LayoutInflater.AndroidNs + "id")), order++,
                    Resources.System.TextOf((string)item.Attribute(LayoutInflater.AndroidNs + "title")));
            }
        }
    }
}
