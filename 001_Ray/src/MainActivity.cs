/*
 * Main screen that lists news in a RecyclerView through NewsAdapter. The static selectedCategory
 * from BaseActivity decides what ShowNews lists: null gives the home news in one load, and a
 * category gives its news in pages of CategoryPageSize. LoadPage runs each NewsService request on
 * a pool thread while the calling thread waits for it. When the last row comes into view,
 * EndlessScrollListener calls LoadNextPage, which appends a loading row and then the next page.
 * The options menu sets selectedCategory and rebuilds the list; other screens can clear it, and
 * OnResume then rebuilds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Ray.Adapters;
using Ray.Common;
using Ray.Helpers;
using Ray.Models.Enums;
using Ray.Models.Models.Menu;
using Ray.Models.Models.News;
using Ray.Services;

namespace Ray
{
    /// <summary>
    /// The home news in the editor's order, or a category's news a page at a time; the options
    /// menu leads to the other screens and the categories.
    /// </summary>
    [Activity(Label = "@string/app_name", MainLauncher = true, Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : BaseActivity
    {
        private RecyclerView newsRecyclerView;
        private NewsAdapter adapter;
        /// <summary>
        /// The category the current adapter lists, compared with selectedCategory to tell when the
        /// list must be rebuilt.
        /// </summary>
        private MenuItemModel shownCategory;
        /// <summary>
        /// True from the moment the loading row is added until its page is in, so scroll events in
        /// between start no second load.
        /// </summary>
        private bool isLoading;
        /// <summary>
        /// Set at once for home and, for a category, once a short page arrives; it stops further
        /// page loads.
        /// </summary>
        private bool isLastPage;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_main);
            AnalyticsHelper.TrackScreen(this, "Portada");

            newsRecyclerView = FindViewById<RecyclerView>(Resource.Id.newsRecyclerView);
            newsRecyclerView.SetLayoutManager(new LinearLayoutManager(this));
            // Scrolling to the last row calls LoadNextPage; the listener casts to the
            // LinearLayoutManager set on the line above.
            newsRecyclerView.AddOnScrollListener(new EndlessScrollListener(LoadNextPage));

            // A new main screen starts at home.
            selectedCategory = null;
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Shows home again once another screen has cleared the chosen category.
            if (adapter == null || shownCategory != selectedCategory)
            {
                // Runs on the first resume, while adapter is still null, and whenever
                // selectedCategory no longer refers to the listed category object.
                ShowNews();
            }
        }

        /// <summary>
        /// Lists the home news, or the first page of the chosen category.
        /// </summary>
        private void ShowNews()
        {
            // Must be set before LoadPage runs, because LoadPage reads shownCategory to build its
            // request.
            shownCategory = selectedCategory;
            // Home is one unpaged list, so it starts as the last page; a category can page until a
            // short page arrives.
            isLastPage = shownCategory == null;
            SetupActionbar(false, shownCategory?.Title ?? GetString(Resource.String.app_name), true);

            // The new adapter holds page 0 and replaces the old one, which drops every page loaded
            // before.
            adapter = new NewsAdapter(LoadPage(0), this, shownCategory == null ? NewsListTemplate.Template1 : NewsListTemplate.Template2);
            newsRecyclerView.SetAdapter(adapter);
        }

        /// <summary>
        /// Returns the news starting at offset from; a null result becomes an empty list.
        /// </summary>
        private List<NewsModel> LoadPage(int from)
        {
            List<NewsModel> news = null;
            var resetEvent = new ManualResetEvent(false);
            // The request runs on a pool thread and this thread blocks on the event, so news is
            // set when WaitOne returns.
            ThreadPool.QueueUserWorkItem(arg =>
            {
                // Home is requested with 0 and 0 and no page; a category asks for CategoryPageSize
                // items from offset from and also passes its title.
                news = shownCategory == null
                    ? new NewsService().GetByCategory(AppSettings.HomeId, 0, 0)
                    : new NewsService().GetByCategory(shownCategory.NodeId, from, AppSettings.CategoryPageSize, shownCategory.Title);
                resetEvent.Set();
            });
            resetEvent.WaitOne();

            news = news ?? new List<NewsModel>();
            // A page shorter than the page size is the last one.
            if (news.Count < AppSettings.CategoryPageSize)
            {
                // With CategoryPageSize 5, a page of 3 ends paging; a page of exactly 5 allows one
                // more request, which may come back empty.
                isLastPage = true;
            }
            return news;
        }

        /// <summary>
        /// The loading row shows at the end of the list while the next page is fetched.
        /// </summary>
        private void LoadNextPage()
        {
            // Stops repeated scroll callbacks and stops paging on home or on a list with no more
            // pages.
            if (isLoading || isLastPage)
            {
                return;
            }

            isLoading = true;
            // NewsAdapter shows this null item as the loading row.
            adapter.News.Add(null);
            adapter.NotifyItemInserted(adapter.News.Count - 1);
            // Handler without arguments uses this thread's looper, so the load runs on it 500 ms
            // later, once the loading row has had time to show.
            new Handler().PostDelayed(() =>
            {
                // The null's index equals the number of real items, which is the next offset: 5
                // items plus the null make 6 rows, and from is 5.
                var from = adapter.News.Count - 1;
                var news = LoadPage(from);
                // The placeholder is removed before the new items are appended, so the new items
                // follow the last real item.
                adapter.News.RemoveAt(from);
                adapter.News.AddRange(news);
                // A full refresh covers both the removal and the insertions.
                adapter.NotifyDataSetChanged();
                isLoading = false;
            }, 500);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.main_menu, menu);
            // Category items get increasing order values starting at 100, so they keep the order
            // of the menu list.
            var order = 100;
            // Only entries with no Url are treated as categories; each menu item's id is its
            // NodeId, which the default branch of OnOptionsItemSelected looks up.
            foreach (var category in RayApplication.appMenu.Where(x => string.IsNullOrEmpty(x.Url)))
            {
                menu.Add(0, category.NodeId, order++, category.Title);
            }
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menuLive:
                    StartActivity(new Intent(this, typeof(LiveActivity)));
                    break;
                case Resource.Id.menuWeather:
                    StartActivity(new Intent(this, typeof(WeatherActivity)));
                    break;
                case Resource.Id.menuPrintEdition:
                    var intent = new Intent(this, typeof(PrintEditionActivity));
                    // The print edition screen gets the fixed node id and its title as Intent
                    // extras keyed by the names of Extras members.
                    intent.PutExtra(Extras.PrintEditionCategoryId.ToString(), AppSettings.PrintEditionNodeId);
                    intent.PutExtra(Extras.PrintEditionCategoryName.ToString(), GetString(Resource.String.PrintEditionTitle));
                    StartActivity(intent);
                    break;
                case Resource.Id.menuNotifications:
                    StartActivity(new Intent(this, typeof(PreferencesActivity)));
                    break;
                case Resource.Id.menuRegister:
                    StartActivity(new Intent(this, typeof(RegisterActivity)));
                    break;
                default:
                    // Any other id is looked up as a category; with no match selectedCategory
                    // becomes null and home is shown.
                    selectedCategory = RayApplication.appMenu.FirstOrDefault(x => x.NodeId == item.ItemId && string.IsNullOrEmpty(x.Url));
                    ShowNews();
                    break;
            }
            // Every item counts as handled.
            return true;
        }

        /// <summary>
        /// Asks for the next page once the user scrolls down to the last row.
        /// </summary>
        private class EndlessScrollListener : RecyclerView.OnScrollListener
        {
            private readonly Action loadNextPage;

            public EndlessScrollListener(Action loadNextPage)
            {
                this.loadNextPage = loadNextPage;
            }

            public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
            {
                var layoutManager = (LinearLayoutManager)recyclerView.GetLayoutManager();
                // Fires only while scrolling down (dy > 0) with the last adapter row visible; that
                // row can be the loading placeholder, and isLoading stops the repeats.
                if (dy > 0 && layoutManager.FindLastVisibleItemPosition() == recyclerView.GetAdapter().ItemCount - 1)
                {
                    loadNextPage();
                }
            }
        }
    }
}
