using System.Collections.Generic;
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using Com.Tomergoldst.Tooltips;
using Ray.Helpers;
using Ray.Models.Models.Menu;

namespace Ray
{
    /// <summary>
    /// Base of every screen: preferences, tooltips, the Roboto typefaces, the action bar and the
    /// loading indicator.
    /// </summary>
    public class BaseActivity : AppCompatActivity
    {
        /// <summary>
        /// The category that the main screen shows; null is home.
        /// </summary>
        protected static MenuItemModel selectedCategory;

        protected SharedPreferencesHelper sharedPreferences;
        protected ToolTipsManager toolTipsManager;
        protected List<View> tooltipsViews = new List<View>();
        protected Typeface RobotoBlack;
        protected Typeface RobotoBold;
        protected Typeface RobotoLight;
        protected Typeface RobotoRegular;
        private ProgressDialog progressDialog;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            sharedPreferences = new SharedPreferencesHelper(this);
            toolTipsManager = new ToolTipsManager();

            // Roboto ships with Android under these family names.
            RobotoBlack = Typeface.Create("sans-serif-black", TypefaceStyle.Normal);
            RobotoBold = Typeface.Create("sans-serif", TypefaceStyle.Bold);
            RobotoLight = Typeface.Create("sans-serif-light", TypefaceStyle.Normal);
            RobotoRegular = Typeface.Create("sans-serif", TypefaceStyle.Normal);
        }

        /// <summary>
        /// Sets the title; homeAsUp shows the back arrow, and the bar shows only when visible.
        /// </summary>
        protected void SetupActionbar(bool homeAsUp, string title, bool visible)
        {
            SupportActionBar.SetDisplayHomeAsUpEnabled(homeAsUp);
            SupportActionBar.Title = title;
            if (visible)
            {
                SupportActionBar.Show();
            }
            else
            {
                SupportActionBar.Hide();
            }
        }

        protected void ShowLoading(bool cancelable)
        {
            if (progressDialog == null)
            {
                progressDialog = new ProgressDialog(this);
                progressDialog.SetMessage(GetString(Resource.String.LoadingText));
            }
            progressDialog.SetCancelable(cancelable);
            progressDialog.Show();
        }

        protected void HideLoading()
        {
            progressDialog?.Dismiss();
        }

        protected bool IsDarkModeEnabled()
        {
            return (Resources.Configuration.UiMode & UiMode.NightMask) == UiMode.NightYes;
        }

        /// <summary>
        /// The main screen shows home again when it shows next.
        /// </summary>
        protected void CleanSelectedCategory()
        {
            selectedCategory = null;
        }
    }
}
