/*
 * Shows a list of live programs. Half a second after creation, it fetches a header model from
 * MenuService and inflates one card for each program flagged Live. Each card's image stores its
 * target URL, title, wifi flag and radio flag as view tags. The tap handler reads these tags back
 * and either opens the URL in an outside viewer (radio titles) or starts VideoActivity with them
 * as extras. The loading indicator shown at creation is hidden after every card has been added.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using BumpTech.GlideLib;
using Ray.Helpers;
using Ray.Models.Enums;
using Ray.Models.Models.Header;
using Ray.Services.Api;
using System;
using System.Linq;

namespace Ray
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class LiveActivity : BaseActivity
    {
        /// <summary>
        /// Starts as an empty model so the field is never null before the fetch, then is replaced
        /// by whatever GetHeader returns.
        /// </summary>
        private HeaderModel header = new HeaderModel();
        private LinearLayout liveLayout;
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.layout_live);
            SetupActionbar(false, GetString(Resource.String.LiveString), true);
            AnalyticsHelper.TrackScreen(this, "En vivo");
            liveLayout = FindViewById<LinearLayout>(Resource.Id.ll_live);

            ShowLoading(false);
            // The Handler is created on the UI thread inside OnCreate, so this callback runs on
            // that thread 500 ms later, after the layout and loading indicator have appeared.
            new Android.OS.Handler().PostDelayed(() =>
            {
                // Lets the UI-thread callback wait for the pool thread to publish its result.
                System.Threading.ManualResetEvent resetEvent = new System.Threading.ManualResetEvent(false);
                System.Threading.ThreadPool.QueueUserWorkItem(arg =>
                {
                    // Runs on a pool thread but the UI thread waits on the event, so the screen
                    // stays frozen until GetHeader returns.
                    header = new MenuService().GetHeader();
                    resetEvent.Set();
                });
                resetEvent.WaitOne();

                // A failed request lists nothing; only entries with Live set get a card.
                foreach (Program program in header?.Program ?? Enumerable.Empty<Program>())
                {
                    if (program.Live)
                    {
                        var view = LayoutInflater.Inflate(Resource.Layout.cardview_program, null);
                        var img = view.FindViewById<ImageView>(Resource.Id.img);
                        Glide.With(this).Load(program.Image).Into(img);
                        TextView txtTitle = view.FindViewById<TextView>(Resource.Id.txtTitle);
                        txtTitle.Text = program.Title;
                        // Falls back to program.su when Url is null or empty; this string is what
                        // a tap opens or forwards as the URL extra.
                        img.SetTag(Resource.Id.titleExtra, string.IsNullOrEmpty(program.Url) ? program.su : program.Url);
                        img.SetTag(Resource.Id.titleProgram, program.Title);
                        img.SetTag(Resource.Id.titleProg, program.WifiRequired);
                        // Stored as a nullable bool: null when Title is null, otherwise whether
                        // the lower-cased title contains "radio", e.g. "Radio Live" gives true.
                        img.SetTag(Resource.Id.titleRadio, program.Title?.ToLower().Contains("radio"));
                        img.Click += (sender, e) =>
                        {
                            // A null tag formats to "" and yields false; otherwise the tag text
                            // "True" or "False" is parsed back with Convert.ToBoolean.
                            bool isRadio = !string.IsNullOrEmpty($"{img.GetTag(Resource.Id.titleRadio)}")
                                ? Convert.ToBoolean(img.GetTag(Resource.Id.titleRadio).ToString())
                                : false;

                            if (isRadio)
                            {
                                // NewTask is required because the intent is started from the
                                // application context rather than from this activity.
                                Android.Content.Intent intent = new Android.Content.Intent(Intent.ActionView, Android.Net.Uri.Parse($"{img.GetTag(Resource.Id.titleExtra)}"));
                                intent.AddFlags(Android.Content.ActivityFlags.NewTask);
                                Android.App.Application.Context.StartActivity(intent);
                            }
                            else
                            {
                                Intent intent = new Intent(this, typeof(VideoActivity));
                                // Every extra is sent as text, so the wifi and radio values reach
                                // VideoActivity as "True"/"False", or as an empty string when the
                                // radio tag was null.
                                intent.PutExtra(Extras.urlExtra.ToString(), $"{img.GetTag(Resource.Id.titleExtra)}");
                                intent.PutExtra(Extras.titleProg.ToString(), $"{img.GetTag(Resource.Id.titleProg)}");
                                intent.PutExtra(Extras.titleRadio.ToString(), $"{img.GetTag(Resource.Id.titleRadio)}");
                                StartActivity(intent);
                            }
                        };
                        liveLayout.AddView(view);
                    }
                }
                HideLoading();
            }, 500);
        }
        public override void OnBackPressed()
        {
            Finish();
            base.OnBackPressed();
            // Runs after the activity is finishing, replacing the default exit animation with the
            // slide-in transition.
            OverridePendingTransition(Resource.Transition.nothing, Resource.Transition.slide_in_left_animation);
        }
    }
}
