/*
 * Compact news row holder with the same tap flow as NewsViewHolder: offline taps show the
 * no-connection modal, and online taps open NewsDetailActivity with the id and template. It binds
 * fewer views, names the title for a shared transition under Template1, and sends no date extra
 * under Template2.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Ray.Common.Helpers;
using Ray.Helpers;
using Ray.Models.Enums;

namespace Ray.ViewHolders
{
    public class SmallNewsViewHolder : RecyclerView.ViewHolder
    {
        public ImageView Image { get; set; }
        public ImageView ImageVideo { get; set; }
        public ImageView NewsCoverImage { get; set; }
        public TextView Title { get; set; }
        public TextView Category { get; set; }
        public RelativeLayout MainContainer { get; set; }
        public Activity Activity { get; set; }

        /// <summary>
        /// Views missing from the inflated layout come back null, and the captured template stays
        /// fixed for this holder.
        /// </summary>
        public SmallNewsViewHolder(View itemview, Action<int> listener, Context context, NewsListTemplate newsListTemplate = NewsListTemplate.Template1) : base(itemview)
        {
            Image = itemview.FindViewById<ImageView>(Resource.Id.img_row);
            ImageVideo = itemview.FindViewById<ImageView>(Resource.Id.imgPlay);
            Title = itemview.FindViewById<TextView>(Resource.Id.txtTitle);
            Category = itemview.FindViewById<TextView>(Resource.Id.txtCategory);
            MainContainer = itemview.FindViewById<RelativeLayout>(Resource.Id.row1);
            NewsCoverImage = itemview.FindViewById<ImageView>(Resource.Id.newCoverImage);

            itemview.Click += (sender, e) =>
            {
                if (!ConectivityHelper.CheckForInternetConnection())
                {
                    var modalHelper = new ModalHelper()
                    {
                        Context = context,
                        Message = context.GetString(Resource.String.NoConnectionMessage),
                        Title = context.GetString(Resource.String.NoConnectionTitle),
                        WithNegative = false,
                        WithPositive = true,
                        ModalType = ModalType.Custom
                    };

                    modalHelper.ShowModal();
                }
                else if (newsListTemplate == NewsListTemplate.Template1)
                {
                    Intent intent = new Intent(context, typeof(NewsDetailActivity));
                    // The transition name comes from a string resource and is set on each tap,
                    // before the activity starts.
                    Title.TransitionName = context.GetString(Resource.String.flow_transition_name);
                    // The id comes from the image tag keyed by Resource.Id.Id; a null tag converts
                    // to 0.
                    intent.PutExtra(Extras.Id.ToString(), Convert.ToInt32(Image.GetTag(Resource.Id.Id)));
                    intent.PutExtra(Extras.Template.ToString(), NewsListTemplate.Template1.ToString());
                    context.StartActivity(intent);
                }
                else if (newsListTemplate == NewsListTemplate.Template2)
                {
                    Intent intent = new Intent(context, typeof(NewsDetailActivity));
                    // Here the id sits in the title's Tag, and only the id and template travel
                    // with the intent.
                    intent.PutExtra(Extras.Id.ToString(), Convert.ToInt32(Title.Tag));
                    intent.PutExtra(Extras.Template.ToString(), NewsListTemplate.Template2.ToString());

                    context.StartActivity(intent);
                    ((Activity)context).OverridePendingTransition(Resource.Animation.slide_up, Resource.Animation.fade_out);
                  }
                };

        }
    }
}
