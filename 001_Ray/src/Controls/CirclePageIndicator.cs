using Android.Content;
using Android.Util;
using Android.Views;

namespace Ray.Controls
{
    /// <summary>
    /// The dots under a pager, one for each page.
    /// </summary>
    public class CirclePageIndicator : View
    {
        public CirclePageIndicator(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
