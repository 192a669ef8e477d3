using Android.Content;
using Android.Util;
using AndroidX.ViewPager.Widget;

namespace Ray.Controls
{
    /// <summary>
    /// The pager of the news gallery and of the print edition's pages.
    /// </summary>
    public class CustomViewPager : ViewPager
    {
        public CustomViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
