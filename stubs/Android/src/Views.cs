// Stand-in of Android's views and widgets (Android.Views, Android.Widget, Android.Webkit) and
// of the small types around them. Views keep their state and fire their events as Android does.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    [Flags]
    public enum GravityFlags
    {
        CenterHorizontal = 1,
        Center = 17
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3
    }

    public sealed class MotionEvent : Java.Lang.Object
    {
        public MotionEventActions Action { get; private set; }
        public float RawY { get; private set; }

        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState)
        {
            // Only the action and y are kept, with y exposed as RawY; an Android MotionEvent also
            // keeps x, the times and the meta state.
            return new MotionEvent { Action = action, RawY = y };
        }
    }

    public class View : Java.Lang.Object
    {
        public const int NoId = -1;
        public static readonly Property X = new Property((view, value) => view.SetX(value));

        readonly Dictionary<int, Java.Lang.Object> tags = new Dictionary<int, Java.Lang.Object>();
        IOnTouchListener touchListener;
        float x;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public Context Context { get; }
        public int Id { get; set; } = NoId;
        public ViewGroup Parent { get; internal set; }
        public ViewStates Visibility { get; set; }
        public Java.Lang.Object Tag { get; set; }
        public Drawable Background { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public string TransitionName { get; set; }
        /// <summary>
        /// A view with no parent counts as shown here, while Android's IsShown is false for a view
        /// not attached to a window.
        /// </summary>
        public bool IsShown => Visibility == ViewStates.Visible && (Parent == null || Parent.IsShown);

        public event EventHandler Click;

        public virtual bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        public void SetTag(int key, Java.Lang.Object tag)
        {
            tags[key] = tag;
        }

        public Java.Lang.Object GetTag(int key)
        {
            return tags.TryGetValue(key, out var tag) ? tag : null;
        }

        public void SetOnTouchListener(IOnTouchListener listener)
        {
            touchListener = listener;
        }

        /// <summary>
        /// Only the touch listener sees the event. Android also hands it to children and, when the
        /// listener returns false, to the view's own OnTouchEvent.
        /// </summary>
        public bool DispatchTouchEvent(MotionEvent e)
        {
            return touchListener != null && touchListener.OnTouch(this, e);
        }

        public float GetX() => x;
        public void SetX(float x) => this.x = x;

        public virtual void SetBackgroundColor(Color color)
        {
            Background = new ColorDrawable(color);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)Find(id);
        }

        internal virtual View Find(int id)
        {
            return Id == id ? this : null;
        }

        public interface IOnTouchListener
        {
            bool OnTouch(View v, MotionEvent e);
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context, IAttributeSet attrs = null) : base(context)
        {
        }

        public int ChildCount => children.Count;

        public View GetChildAt(int index) => children[index];

        public void AddView(View child)
        {
            child.Parent = this;
            children.Add(child);
        }

        public void RemoveView(View view)
        {
            children.Remove(view);
            view.Parent = null;
        }

        public void RemoveAllViews()
        {
            children.ToList().ForEach(RemoveView);
        }

        internal override View Find(int id)
        {
            return base.Find(id) ?? children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            /// <summary>
            /// Margins are dropped in this stub, while Android stores them for layout to use.
            /// </summary>
            public void SetMargins(int left, int top, int right, int bottom)
            {
            }
        }
    }

    public interface IMenuItem
    {
        int ItemId { get; }
    }

    public interface IMenu
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);
    }

    /// <summary>
    /// An options menu and its items, in their order.
    /// </summary>
    public class Menu : IMenu
    {
        public List<MenuItem> Items { get; } = new List<MenuItem>();

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem(itemId, title, order);
            Items.Add(item);
            Items.Sort((a, b) => a.Order.CompareTo(b.Order));
            return item;
        }
    }

    public class MenuItem : IMenuItem
    {
        public MenuItem(int itemId, string title, int order = 0)
        {
            ItemId = itemId;
            Title = title;
            Order = order;
        }

        public int ItemId { get; }
        public string Title { get; }
        public int Order { get; }
    }
}

namespace Android.Widget
{
    public class TextView : View
    {
        string text = string.Empty;

        public TextView(Context context, IAttributeSet attrs = null) : base(context)
        {
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public string Text
        {
            get => text;
            set
            {
                text = value ?? string.Empty;
                TextChanged?.Invoke(this, new TextChangedEventArgs(text));
            }
        }

        public int CurrentTextColor { get; private set; }
        public GravityFlags Gravity { get; set; }
        public InputTypes InputType { get; set; }

        /// <summary>
        /// Typeface, line count, text size and all-caps are ignored here, while Android applies
        /// them to the drawn text.
        /// </summary>
        public void SetTypeface(Typeface tf, TypefaceStyle style)
        {
        }

        public void SetTextColor(Color color)
        {
            CurrentTextColor = color.ToArgb();
        }

        public void SetText(string text, BufferType type)
        {
            Text = text;
        }

        public void SetLines(int lines)
        {
        }

        public void SetTextSize(ComplexUnitType unit, float size)
        {
        }

        public void SetAllCaps(bool allCaps)
        {
        }

        public enum BufferType
        {
            Normal
        }
    }

    public class Button : TextView
    {
        public Button(Context context, IAttributeSet attrs = null) : base(context)
        {
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context, IAttributeSet attrs = null) : base(context)
        {
        }
    }

    /// <summary>
    /// A click toggles it; a change of Checked fires CheckedChange.
    /// </summary>
    public class CompoundButton : Button
    {
        bool isChecked;

        public CompoundButton(Context context, IAttributeSet attrs = null) : base(context)
        {
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                OnCheckedChanged();
            }
        }

        internal virtual void OnCheckedChanged()
        {
        }

        public override bool PerformClick()
        {
            Toggle();
            return base.PerformClick();
        }

        public virtual void Toggle()
        {
            Checked = !Checked;
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context, IAttributeSet attrs = null) : base(context)
        {
        }
    }

    /// <summary>
    /// A click only checks it; once checked, its RadioGroup unchecks the others.
    /// </summary>
    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context, IAttributeSet attrs = null) : base(context)
        {
        }

        public override void Toggle()
        {
            Checked = true;
        }

        internal override void OnCheckedChanged()
        {
            if (Checked)
            {
                (Parent as RadioGroup)?.OnChildChecked(this);
            }
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context, IAttributeSet attrs = null) : base(context)
        {
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public GravityFlags Gravity { get; set; }
        }
    }

    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context, IAttributeSet attrs = null) : base(context)
        {
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public int CheckedRadioButtonId { get; private set; } = NoId;

        internal void OnChildChecked(RadioButton button)
        {
            CheckedRadioButtonId = button.Id;
            Enumerable.Range(0, ChildCount).Select(GetChildAt).OfType<RadioButton>().Where(b => b != button).ToList().ForEach(b => b.Checked = false);
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(button.Id));
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId)
            {
                CheckedId = checkedId;
            }

            public int CheckedId { get; }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context, IAttributeSet attrs = null) : base(context)
        {
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context, IAttributeSet attrs = null) : base(context)
        {
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context, IAttributeSet attrs = null) : base(context)
        {
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context, IAttributeSet attrs = null) : base(context)
        {
        }

        /// <summary>
        /// The address Glide loaded into it.
        /// </summary>
        public string LoadedUrl { get; set; }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context, IAttributeSet attrs = null) : base(context)
        {
        }
    }

    public class VideoView : View
    {
        public VideoView(Context context, IAttributeSet attrs = null) : base(context)
        {
        }

        public Android.Net.Uri VideoUri { get; private set; }
        public bool IsPlaying { get; private set; }

        public void SetVideoURI(Android.Net.Uri uri)
        {
            VideoUri = uri;
        }

        public void Start()
        {
            // IsPlaying turns true at once whenever a URI is set, with nothing loaded. Android's
            // VideoView plays only after the media is prepared.
            IsPlaying = VideoUri != null;
        }
    }

    public class ArrayAdapter : Java.Lang.Object
    {
        public virtual int Count => 0;

        public virtual Java.Lang.Object GetItem(int position) => null;

        public void SetDropDownViewResource(int resource)
        {
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        readonly IList<T> objects;

        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
        {
            this.objects = objects;
        }

        public override int Count => objects.Count;

        public override Java.Lang.Object GetItem(int position) => new Java.Lang.Boxed(objects[position]);
    }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Context context, IAttributeSet attrs = null) : base(context)
        {
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; }
        }
    }

    /// <summary>
    /// A change of selection, from code or from the user, is reported by a posted ItemSelected,
    /// so a handler attached right after SetSelection still hears it.
    /// </summary>
    public class Spinner : AdapterView
    {
        ArrayAdapter adapter;
        int reported = -1;

        public Spinner(Context context, IAttributeSet attrs = null) : base(context)
        {
        }

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public int SelectedItemPosition { get; private set; } = -1;
        public Java.Lang.Object SelectedItem => SelectedItemPosition >= 0 ? adapter.GetItem(SelectedItemPosition) : null;

        public ArrayAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter = value;
                SetSelection(adapter.Count > 0 ? 0 : -1);
            }
        }

        public void SetSelection(int position)
        {
            SelectedItemPosition = position;
            new Android.OS.Handler().Post(() =>
            {
                if (SelectedItemPosition != reported && SelectedItemPosition >= 0)
                {
                    reported = SelectedItemPosition;
                    ItemSelected?.Invoke(this, new ItemSelectedEventArgs(reported));
                }
            });
        }
    }
}

namespace Android.Webkit
{
    public class WebView : Android.Widget.FrameLayout
    {
        public WebView(Context context, IAttributeSet attrs = null) : base(context)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();

        /// <summary>
        /// The page it shows.
        /// </summary>
        public string Data { get; private set; }

        /// <summary>
        /// Base64 data is decoded; other data is read as a data URL, so it ends at "#" and "%xx"
        /// escapes are decoded.
        /// </summary>
        public void LoadData(string data, string mimeType, string encoding)
        {
            Data = encoding == "base64" ? System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(data)) : Uri.UnescapeDataString(data.Split('#')[0]);
        }
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        ClassText = 1,
        TextVariationPassword = 128
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }
}

namespace Android.Graphics
{
    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1
    }

    public class Typeface : Java.Lang.Object
    {
        /// <summary>
        /// Family and style are ignored, and each call gives a new Typeface with nothing in it.
        /// </summary>
        public static Typeface Create(string familyName, TypefaceStyle style)
        {
            return new Typeface();
        }
    }

    public struct Color
    {
        readonly int argb;

        Color(int argb)
        {
            this.argb = argb;
        }

        public static Color White => new Color(unchecked((int)0xFFFFFFFF));

        /// <summary>
        /// #RRGGBB or #AARRGGBB; anything else throws, as on Android.
        /// </summary>
        public static Color ParseColor(string colorString)
        {
            var hex = colorString.TrimStart('#');
            // Android also accepts colour names such as "red" or "gray", but this stub throws on
            // them.
            if (!colorString.StartsWith("#") || (hex.Length != 6 && hex.Length != 8)) throw new ArgumentException("Unknown color");
            var value = Convert.ToUInt32(hex, 16);
            return new Color(unchecked((int)(hex.Length == 6 ? value | 0xFF000000 : value)));
        }

        public int ToArgb() => argb;

        public override string ToString() => "#" + (argb & 0xFFFFFF).ToString("X6");
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public Drawable(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) : base(color.ToString())
        {
        }
    }
}

namespace Android.Util
{
    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// These are fixed values, density 3 and 1080 pixels wide, where Android reads them from
        /// the device's display.
        /// </summary>
        public float Density { get; set; } = 3;
        public int WidthPixels { get; set; } = 1080;
    }

    public static class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            // Sp is scaled by Density here, while Android scales it by ScaledDensity, which
            // follows the user's font size.
            return unit == ComplexUnitType.Px ? value : value * metrics.Density;
        }
    }

    public interface IAttributeSet
    {
    }

    public class Property : Java.Lang.Object
    {
        readonly Action<View, float> set;

        public Property(Action<View, float> set)
        {
            this.set = set;
        }

        internal void Set(Java.Lang.Object target, float value) => set((View)target, value);
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => text;
    }
}

namespace Android.Animation
{
    /// <summary>
    /// Animators take their end value at once.
    /// </summary>
    public abstract class Animator : Java.Lang.Object
    {
        /// <summary>
        /// Always false, since Start reaches the end value at once; Android reports true while an
        /// animation is under way.
        /// </summary>
        public bool IsRunning => false;

        public abstract Animator SetDuration(long duration);

        public abstract void Start();
    }

    public class ObjectAnimator : Animator
    {
        Java.Lang.Object target;
        Property property;
        float[] values;

        public static ObjectAnimator OfFloat(Java.Lang.Object target, Property property, params float[] values)
        {
            return new ObjectAnimator { target = target, property = property, values = values };
        }

        public override ObjectAnimator SetDuration(long duration) => this;

        public override void Start()
        {
            // Jumps straight to the last value, skipping the duration, start values, interpolation
            // and listeners that Android applies over time.
            property.Set(target, values.Last());
        }
    }
}
