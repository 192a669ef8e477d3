/*
 * Glide request listener that swaps a loading layout for a PhotoView once the image is ready; a
 * failed load leaves both views as they are.
 */
using Android.Widget;
using BumpTech.GlideLib.Load.Engines;
using BumpTech.GlideLib.Requests;
using BumpTech.GlideLib.Requests.Target;
using ImageViews.Photo;
using Java.Lang;

namespace Ray.Helpers
{
    public class GlideListener : Java.Lang.Object, IRequestListener
    {
        LinearLayout progressBar;
        PhotoView image;

        public GlideListener(LinearLayout progressBar, PhotoView image)
        {
            this.progressBar = progressBar;
            this.image = image;
        }

        public bool OnLoadFailed(GlideException e, Object model, ITarget target, bool isFirstResource)
        {
            return false;
        }
        public bool OnResourceReady(Object resource, Object model, ITarget target, BumpTech.GlideLib.Load.DataSource dataSource, bool isFirstResource)
        {
            progressBar.Visibility = Android.Views.ViewStates.Gone;
            image.Visibility = Android.Views.ViewStates.Visible;
            // Returning false, here and on failure, lets Glide continue its normal handling, so
            // the target still receives the loaded image.
            return false;
        }
    }
}
