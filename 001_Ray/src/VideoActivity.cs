/*
 * Screen that plays a video in a VideoView from the address passed in the urlExtra Intent extra,
 * with a back arrow in the action bar.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Ray.Helpers;
using Ray.Models.Enums;

namespace Ray
{
    /// <summary>
    /// Plays a live program's address; the back arrow closes it.
    /// </summary>
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class VideoActivity : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_video);
            SetupActionbar(true, GetString(Resource.String.LiveString), true);
            AnalyticsHelper.TrackScreen(this, "Video en vivo");

            var videoView = FindViewById<VideoView>(Resource.Id.videoView);
            // The extra is read under the enum member's name, "urlExtra"; playback starts as soon
            // as the screen is created.
            videoView.SetVideoURI(Android.Net.Uri.Parse(Intent.GetStringExtra(Extras.urlExtra.ToString())));
            videoView.Start();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Home is the id of the back arrow that SetupActionbar enabled in OnCreate.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
            }
            // Returns true for every item, whether it was handled or not.
            return true;
        }
    }
}
