/*
 * RecyclerView holder for a loading row; it hands the view to the base class and keeps no state.
 */
using System;
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace Ray.ViewHolders
{
    public class LoadingViewHolder : RecyclerView.ViewHolder
    {
        public LoadingViewHolder(View itemview, Action<int> listener, Context context) : base(itemview)
        {

        }
    }
}
