using Android.Content;
using Android.Views;
using Com.Tomergoldst.Tooltips;

namespace Ray.Helpers
{
    public static class ToolTipHelper
    {
        /// <summary>
        /// A tooltip with message for field, shown in root below the field, or above it.
        /// </summary>
        public static ToolTip GetTooltipByField(Context context, View field, ViewGroup root, string message, bool below)
        {
            return new ToolTip.Builder(context, field, root, message, below ? ToolTip.PositionBelow : ToolTip.PositionAbove).Build();
        }
    }
}
