/*
 * Fragment that shows one image, given by address, in a zoomable PhotoView and passes the progress
 * layout and the view to GlideListener.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using BumpTech.GlideLib;
using ImageViews.Photo;
using Ray.Helpers;

namespace Ray.Fragments
{
    /// <summary>
    /// One image that can be zoomed; the progress shows until Glide has loaded it.
    /// </summary>
    public class ImageGalleryFragment : Fragment
    {
        /// <summary>
        /// Set once at construction and loaded again on each OnCreateView.
        /// </summary>
        private readonly string imageUrl;

        public ImageGalleryFragment(string imageUrl)
        {
            this.imageUrl = imageUrl;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_photo, container, false);
            var photoView = view.FindViewById<PhotoView>(Resource.Id.photoView);
            var progress = view.FindViewById<LinearLayout>(Resource.Id.progressLayout);
            // The load runs every time the view is created, for example when the pager builds the
            // page again.
            Glide.With(Context).Load(imageUrl).Listener(new GlideListener(progress, photoView)).Into(photoView);
            return view;
        }
    }
}
