using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using ImageViews.Photo;
using Ray.Models.Enums;
using Ray.Models.Models.PrintEdition;

namespace Ray.Fragments
{
    /// <summary>
    /// A page of a print edition; a tap on it hides or shows the action bar.
    /// </summary>
    public class PrintEditionFragment : ImageGalleryFragment
    {
        /// <summary>
        /// What the next tap on a page does to the action bar.
        /// </summary>
        public static PhotoViewTagStatus toolbarStatus = PhotoViewTagStatus.TatusBarToHide;

        public PrintEditionFragment(PrintEditionPage page) : base(page.ImageUrl)
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            view.FindViewById<PhotoView>(Resource.Id.photoView).Click += (sender, e) =>
            {
                var actionBar = ((AppCompatActivity)Activity).SupportActionBar;
                if (toolbarStatus == PhotoViewTagStatus.TatusBarToHide)
                {
                    actionBar.Hide();
                    toolbarStatus = PhotoViewTagStatus.TatusBarToShow;
                }
                else
                {
                    actionBar.Show();
                    toolbarStatus = PhotoViewTagStatus.TatusBarToHide;
                }
            };
            return view;
        }
    }
}
