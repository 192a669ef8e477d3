/*
 * Shows a list of news in a RecyclerView with three row kinds: the item at position 0 as a full
 * row with authors and relative date, later items as small rows, and any null item as the loading
 * row. The caller owns the News list, adds or removes items in it, including the null placeholder,
 * and then notifies the adapter. Both news rows share Bind, which loads the small image with
 * Glide, sets the title and the category text and colour, and puts the news id in view tags.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BumpTech.GlideLib;
using Ray.Common.Helpers;
using Ray.Helpers;
using Ray.Models.Enums;
using Ray.Models.Models.News;
using Ray.ViewHolders;
using TimeAgo;

namespace Ray.Adapters
{
    /// <summary>
    /// A news list: the first row full, the others small, and a null item as the row that shows
    /// while the next page loads.
    /// </summary>
    public class NewsAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// View type ids returned by GetItemViewType and switched on in OnCreateViewHolder.
        /// </summary>
        private const int FirstRow = 0;
        private const int SmallRow = 1;
        private const int LoadingRow = 2;

        /// <summary>
        /// Used for Glide loads and handed to each view holder.
        /// </summary>
        private readonly Context context;
        /// <summary>
        /// Layout variant passed to the two news view holders; the loading holder does not get it.
        /// </summary>
        private readonly NewsListTemplate template;

        /// <summary>
        /// The list is kept by reference, so items added to or removed from News are what the
        /// adapter shows.
        /// </summary>
        public NewsAdapter(List<NewsModel> news, Context context, NewsListTemplate template)
        {
            News = news;
            this.context = context;
            this.template = template;
        }

        public List<NewsModel> News { get; }

        /// <summary>
        /// Counts the null placeholder too, so the loading row takes a position.
        /// </summary>
        public override int ItemCount => News.Count;

        public override int GetItemViewType(int position)
        {
            // The null check comes first, so a placeholder at position 0 still shows as loading;
            // for example items at 0 and 1 and a null at 2 give FirstRow, SmallRow and LoadingRow.
            return News[position] == null ? LoadingRow : position == 0 ? FirstRow : SmallRow;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var inflater = LayoutInflater.From(parent.Context);
            switch (viewType)
            {
                case FirstRow:
                    return new NewsViewHolder(inflater.Inflate(Resource.Layout.item_news, parent, false), null, context, template);
                case SmallRow:
                    return new SmallNewsViewHolder(inflater.Inflate(Resource.Layout.item_small_news, parent, false), null, context, template);
                // Any other view type, which here is LoadingRow, gets the loading layout.
                default:
                    return new LoadingViewHolder(inflater.Inflate(Resource.Layout.item_loading, parent, false), null, context);
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The loading row's item is null; only the two news holder types are bound below.
            var news = News[position];
            if (holder is NewsViewHolder row)
            {
                Bind(news, row.Image, row.ImageVideo, row.Title, row.Category);
                row.Author.Text = news.GetAuthors();
                // Relative age of the news, worded for the Spanish culture.
                row.PublicationDate.Text = news.PublicationDate.TimeAgo(CultureInfo.GetCultureInfo("es"));
                // The exact date is kept beside it in the sortable yyyy-MM-ddTHH:mm:ss pattern.
                row.PublicationDate.Tag = news.PublicationDate.ToString("s");
            }
            else if (holder is SmallNewsViewHolder smallRow)
            {
                Bind(news, smallRow.Image, smallRow.ImageVideo, smallRow.Title, smallRow.Category);
            }
        }

        /// <summary>
        /// What both rows show; the news id goes where their clicks read it.
        /// </summary>
        private void Bind(NewsModel news, ImageView image, ImageView imageVideo, TextView title, TextView category)
        {
            // The id goes under the Resource.Id.Id key of the image and into the plain tag of the
            // title.
            image.SetTag(Resource.Id.Id, news.Id);
            // Both row kinds load the "Small" size of the media.
            Glide.With(context).Load(news.MediaSizesPaths["Small"]).Into(image);
            // The video marker shows only when the news has a MediaUrl.
            imageVideo.Visibility = string.IsNullOrEmpty(news.MediaUrl) ? ViewStates.Gone : ViewStates.Visible;
            title.Text = news.Title_en;
            title.Tag = news.Id;

            // Only the first slug counts; a null list gives a null slug, and then the category
            // view is left as it is.
            var slug = news.Nodes_slug?.FirstOrDefault();
            if (!string.IsNullOrEmpty(slug))
            {
                // Text comes from the upper-cased last segment and colour from the first segment
                // as written: "deportes/futbol" shows "FUTBOL" in the colour AppHelper gives for
                // "deportes".
                category.Text = slug.ToUpper().GetParsedLastCategoryName();
                category.SetTextColor(Color.ParseColor(AppHelper.GetCategoryColor(slug.GetParsedFirstCategoryName())));
            }
        }
    }
}
