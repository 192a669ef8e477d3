// Stand-in of the AndroidX and Material libraries the app imports: AppCompat's action bar,
// fragments, ViewPager, RecyclerView, NestedScrollView and Material's widgets.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;

namespace AndroidX.AppCompat.App
{
    public class ActionBar : Java.Lang.Object
    {
        public string Title { get; set; }
        public bool IsShowing { get; private set; } = true;

        /// <summary>
        /// Whether it shows the back arrow, whose tap is the Home item.
        /// </summary>
        public bool HomeAsUp { get; private set; }

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => HomeAsUp = showHomeAsUp;
        public void Hide() => IsShowing = false;
        public void Show() => IsShowing = true;
    }

    public class AppCompatActivity : FragmentActivity
    {
        public ActionBar SupportActionBar { get; } = new ActionBar();
    }
}

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : Android.App.Activity
    {
        public FragmentManager SupportFragmentManager { get; } = new FragmentManager();
    }

    public class FragmentManager : Java.Lang.Object
    {
    }

    public class Fragment : Java.Lang.Object
    {
        public FragmentActivity Activity { get; internal set; }
        public Context Context => Activity;

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return null;
        }

        internal View CreateView(FragmentActivity activity, ViewGroup container)
        {
            Activity = activity;
            return OnCreateView(LayoutInflater.From(activity), container, null);
        }
    }

    public abstract class FragmentStatePagerAdapter : AndroidX.ViewPager.Widget.PagerAdapter
    {
        /// <summary>
        /// The manager is ignored in this stub. The real adapter uses it to add and remove the page
        /// fragments.
        /// </summary>
        protected FragmentStatePagerAdapter(FragmentManager fm)
        {
        }

        public abstract Fragment GetItem(int position);
    }
}

namespace AndroidX.ViewPager.Widget
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }
    }

    /// <summary>
    /// Shows the page of its current item, built from its adapter's fragment.
    /// </summary>
    public class ViewPager : ViewGroup
    {
        PagerAdapter adapter;
        int currentItem;

        public ViewPager(Context context, IAttributeSet attrs) : base(context)
        {
        }

        /// <summary>
        /// Stored but never read in this stub, which builds only the current page. A real ViewPager
        /// also keeps neighboring pages built, up to this limit.
        /// </summary>
        public int OffscreenPageLimit { get; set; }

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter = value;
                currentItem = 0;
                ShowPage();
            }
        }

        public int CurrentItem
        {
            get => currentItem;
            set
            {
                currentItem = Math.Max(0, Math.Min(value, adapter.Count - 1));
                ShowPage();
            }
        }

        void ShowPage()
        {
            RemoveAllViews();
            if (adapter is FragmentStatePagerAdapter pages && pages.Count > 0)
            {
                var page = pages.GetItem(currentItem).CreateView((FragmentActivity)Context, this);
                AddView(page);
            }
        }
    }
}

namespace AndroidX.RecyclerView.Widget
{
    /// <summary>
    /// Creates and binds a holder for each item of its adapter; its rows are its children.
    /// </summary>
    public class RecyclerView : ViewGroup
    {
        readonly List<OnScrollListener> scrollListeners = new List<OnScrollListener>();
        LayoutManager layoutManager;
        Adapter adapter;

        public RecyclerView(Context context, IAttributeSet attrs) : base(context)
        {
        }

        public void SetLayoutManager(LayoutManager layout)
        {
            layoutManager = layout;
        }

        public LayoutManager GetLayoutManager() => layoutManager;

        public void SetAdapter(Adapter adapter)
        {
            this.adapter = adapter;
            adapter.recyclerView = this;
            Bind();
        }

        public Adapter GetAdapter() => adapter;

        public void AddOnScrollListener(OnScrollListener listener)
        {
            scrollListeners.Add(listener);
        }

        /// <summary>
        /// The user scrolls down until the last row shows.
        /// </summary>
        public void ScrollToEnd()
        {
            layoutManager.lastVisible = adapter.ItemCount - 1;
            foreach (var listener in scrollListeners.ToArray())
            {
                listener.OnScrolled(this, 0, 1000);
            }
        }

        /// <summary>
        /// Unlike RecyclerView, this stub creates and binds a new holder for every item, not only
        /// the visible ones, and recycles none. Every notify call rebuilds all rows.
        /// </summary>
        internal void Bind()
        {
            RemoveAllViews();
            for (var position = 0; position < adapter.ItemCount; position++)
            {
                var holder = adapter.OnCreateViewHolder(this, adapter.GetItemViewType(position));
                adapter.OnBindViewHolder(holder, position);
                AddView(holder.ItemView);
            }
            layoutManager.lastVisible = Math.Min(layoutManager.lastVisible, adapter.ItemCount - 1);
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal RecyclerView recyclerView;

            public abstract int ItemCount { get; }

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public virtual int GetItemViewType(int position) => 0;

            public void NotifyDataSetChanged() => recyclerView?.Bind();
            public void NotifyItemInserted(int position) => recyclerView?.Bind();
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                ItemView = itemView;
            }

            public View ItemView { get; }
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            /// <summary>
            /// A fixed starting value that only ScrollToEnd and Bind change. A real layout manager
            /// computes the last visible position from the laid-out rows.
            /// </summary>
            internal int lastVisible = 3;
        }

        public abstract class OnScrollListener : Java.Lang.Object
        {
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy)
            {
            }
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public LinearLayoutManager(Context context)
        {
        }

        public int FindLastVisibleItemPosition() => lastVisible;
    }
}

namespace AndroidX.Core.Widget
{
    public class NestedScrollView : FrameLayout
    {
        IOnScrollChangeListener listener;
        int scrollY;

        public NestedScrollView(Context context, IAttributeSet attrs = null) : base(context)
        {
        }

        public void SetOnScrollChangeListener(IOnScrollChangeListener listener)
        {
            this.listener = listener;
        }

        public void ScrollBy(int x, int y)
        {
            var old = scrollY;
            // Clamps only at zero. A real NestedScrollView also stops at the bottom of its
            // content.
            scrollY = Math.Max(0, scrollY + y);
            listener?.OnScrollChange(this, 0, scrollY, 0, old);
        }

        public interface IOnScrollChangeListener
        {
            void OnScrollChange(NestedScrollView v, int scrollX, int scrollY, int oldScrollX, int oldScrollY);
        }
    }
}

namespace Google.Android.Material.FloatingActionButton
{
    public class FloatingActionButton : ImageView
    {
        public FloatingActionButton(Context context, IAttributeSet attrs = null) : base(context)
        {
        }
    }
}

namespace Google.Android.Material.TextField
{
    public class TextInputLayout : LinearLayout
    {
        public TextInputLayout(Context context, IAttributeSet attrs = null) : base(context)
        {
        }
    }

    public class TextInputEditText : EditText
    {
        public TextInputEditText(Context context, IAttributeSet attrs = null) : base(context)
        {
        }
    }
}
