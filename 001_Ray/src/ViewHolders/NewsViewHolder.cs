/*
 * Binds a news row's views and handles taps on the row. When offline, a tap shows the
 * no-connection modal; when online, it opens NewsDetailActivity with the list template and the
 * story id, read from a tag the binding code must have stored on a view. Template2 also passes the
 * date held in the publication-date tag and plays a slide-up transition.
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
    public class NewsViewHolder : RecyclerView.ViewHolder
    {
        public ImageView Image { get; set; }
        public ImageView ImageVideo { get; set; }
        public ImageView NewsCoverImage { get; set; }
        public TextView Title { get; set; }
        public TextView Description { get; set; }
        public TextView Author { get; set; }
        public TextView Separator { get; set; }
        public TextView PublicationDate { get; set; }
        public TextView Category { get; set; }
        public RelativeLayout MainContainer { get; set; }
        public Activity Activity { get; set; }
        public LinearLayout AuthorInfo { get; set; }
        public View NewsSeparator { get; set; }

        /// <summary>
        /// The click handler captures the template, so it stays fixed for the holder's life;
        /// FindViewById returns null for any id the inflated layout lacks.
        /// </summary>
        public NewsViewHolder(View itemview, Action<int> listener, Context context, NewsListTemplate newsListTemplate = NewsListTemplate.Template1) : base(itemview)
        {
            Image = itemview.FindViewById<ImageView>(Resource.Id.img_row);
            ImageVideo = itemview.FindViewById<ImageView>(Resource.Id.imgPlay);
            Title = itemview.FindViewById<TextView>(Resource.Id.txtTitle);
            Author = itemview.FindViewById<TextView>(Resource.Id.txtAuthor);
            Separator = itemview.FindViewById<TextView>(Resource.Id.txtSeparator);
            Category = itemview.FindViewById<TextView>(Resource.Id.txtCategory);
            PublicationDate = itemview.FindViewById<TextView>(Resource.Id.txtPublicationDate);
            MainContainer = itemview.FindViewById<RelativeLayout>(Resource.Id.row1);
            AuthorInfo = itemview.FindViewById<LinearLayout>(Resource.Id.linearLayoutAuthor);
            NewsCoverImage = itemview.FindViewById<ImageView>(Resource.Id.newCoverImage);
            NewsSeparator = itemview.FindViewById<View>(Resource.Id.newsSeparator);

            // Tags are read when the tap happens, so a recycled holder opens whichever item was
            // bound to it last.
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
                    // Template1 keeps the id on the image under the Resource.Id.Id key; a null tag
                    // converts to 0.
                    intent.PutExtra(Extras.Id.ToString(), Convert.ToInt32(Image.GetTag(Resource.Id.Id)));
                    intent.PutExtra(Extras.Template.ToString(), NewsListTemplate.Template1.ToString());
                    context.StartActivity(intent);
                }
                else if(newsListTemplate == NewsListTemplate.Template2)
                {
                    Intent intent = new Intent(context, typeof(NewsDetailActivity));
                    // Template2 keeps the id in the title's plain Tag instead.
                    intent.PutExtra(Extras.Id.ToString(), Convert.ToInt32(Title.Tag));
                    intent.PutExtra(Extras.Template.ToString(), NewsListTemplate.Template2.ToString());
                    // PublicationDate.Tag must be set, or ToString throws before the activity
                    // starts.
                    intent.PutExtra(Extras.DateToday.ToString(), PublicationDate.Tag.ToString());       
                    context.StartActivity(intent);
                    ((Activity)context).OverridePendingTransition(Resource.Animation.slide_up, Resource.Animation.fade_out);
                }
            };
        }
    }
}
