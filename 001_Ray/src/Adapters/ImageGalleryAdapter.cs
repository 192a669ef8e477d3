using System.Collections.Generic;
using Android.Content;
using AndroidX.Fragment.App;
using Newtonsoft.Json;
using Ray.Fragments;
using Ray.Models.Models.Gallery;

namespace Ray.Adapters
{
    /// <summary>
    /// A page for each media entry of a gallery; with no gallery, no pages.
    /// </summary>
    public class ImageGalleryAdapter : FragmentStatePagerAdapter
    {
        private readonly GalleryModel gallery;

        public ImageGalleryAdapter(FragmentManager fm, GalleryModel gallery, Context context) : base(fm)
        {
            this.gallery = gallery;
        }

        public override int Count => gallery?.MediaSizesPaths.Count ?? 0;

        /// <summary>
        /// Each entry is a JSON object of size name to address; the page shows the large one.
        /// </summary>
        public override Fragment GetItem(int position)
        {
            var sizes = JsonConvert.DeserializeObject<Dictionary<string, string>>(gallery.MediaSizesPaths[position]);
            return new ImageGalleryFragment(sizes["Large"]);
        }
    }
}
