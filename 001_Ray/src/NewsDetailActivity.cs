/*
 * Shows one news article: OnCreate reads the article id, list template and cover image URL from
 * the intent, fetches the article and its first gallery on a pool thread while the UI thread
 * waits, then fills the header views, loads the body HTML into a WebView and gives the gallery to
 * an image pager. For the TypeOne template only, scrolling slides the cover image out and back
 * through two shared animators, and a touch that moves below where the finger went down closes the
 * screen through ReturnPreviousActivity. A floating button shares a link built from the article id
 * and title.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.Core.Widget;
using BumpTech.GlideLib;
using Google.Android.Material.FloatingActionButton;
using Newtonsoft.Json;
using Ray.Adapters;
using Ray.Common;
using Ray.Common.Helpers;
using Ray.Controls;
using Ray.Helpers;
using Ray.Models.Enums;
using Ray.Models.Models.Gallery;
using Ray.Models.Models.News;
using Ray.Services;
using Ray.Services.Api;
using TimeAgo;

namespace Ray
{
    [Activity(Theme = "@style/AppTheme", MainLauncher = false, NoHistory = true,    ScreenOrientation =Android.Content.PM.ScreenOrientation.Portrait)]
    public class NewsDetailActivity : BaseActivity, NestedScrollView.IOnScrollChangeListener, View.IOnTouchListener
    {
        /// <summary>
        /// Starts as an empty model and is replaced by the worker thread's result, which may be
        /// null.
        /// </summary>
        private NewsModel newsModel = new NewsModel();
        /// <summary>
        /// Keeps this empty instance when the gallery search returns null.
        /// </summary>
        private GalleryModel galleryModel = new GalleryModel();
        private int newsId;
        private TextView txtNewsTitle;
        private TextView txtNewsDescription;
        private TextView txtNewsDate;
        private TextView txtNewsAuthor;
        private TextView txtNewsCategory;
        private TextView txtNewsSeparator;
        private TextView txtNewsDetail;
        private LinearLayout layoutAuthorInfo;
        private LinearLayout scrollLayout;
        private WebView wbNewsDetail;
        private ImageView imgNewsCover;
        private NestedScrollView scrollView;
        private View separatorView;
        /// <summary>
        /// Enum.TryParse leaves the enum's default value here when the intent string is missing or
        /// does not parse.
        /// </summary>
        private NewsListTemplate newsDetailType;
        /// <summary>
        /// RawY of the last Down touch; compared against later touch events and reset to 0 when the
        /// screen closes.
        /// </summary>
        private float initialDownYCoord;
        /// <summary>
        /// Resting X of the cover image; the hidden position is four times it, negated, so a 16px
        /// margin gives a slide between 16 and -64.
        /// </summary>
        private float marginInFloat;
        private Animator ShowImageCover;
        private Animator HideImageCover;
        private string newsCoverImageUrl = string.Empty;
        private CustomViewPager imageGalleryViewpager;
        private FloatingActionButton shareButton;

 

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_news_detail);
            // A missing id extra reads as 0 and is still used to build the detail URL.
            newsId = Intent.GetIntExtra(Extras.Id.ToString(), 0);
            Enum.TryParse(Intent.GetStringExtra(Extras.Template.ToString()), out newsDetailType);
            newsCoverImageUrl = Intent.GetStringExtra(Extras.NewsCoverImage.ToString());
            txtNewsTitle = FindViewById<TextView>(Resource.Id.txtNewsTitle);
            txtNewsDescription = FindViewById<TextView>(Resource.Id.txtNewsDescription);
            txtNewsDate = FindViewById<TextView>(Resource.Id.txtNewsDate);
            txtNewsAuthor = FindViewById<TextView>(Resource.Id.txtNewsAuthor);
            txtNewsCategory = FindViewById<TextView>(Resource.Id.txtNewsCategory);
            txtNewsSeparator = FindViewById<TextView>(Resource.Id.txtNewsSeparator);
            layoutAuthorInfo = FindViewById<LinearLayout>(Resource.Id.layoutAuthorInfo);
            imgNewsCover = FindViewById<ImageView>(Resource.Id.imgNewsCover);
            scrollLayout = FindViewById<LinearLayout>(Resource.Id.scrollLayout);
            scrollView = FindViewById<NestedScrollView>(Resource.Id.scrollView);
            imageGalleryViewpager = FindViewById<CustomViewPager>(Resource.Id.imageGalleryViewpager);
            shareButton = FindViewById<FloatingActionButton>(Resource.Id.shareButton);
            separatorView = FindViewById<View>(Resource.Id.separatorView);           
            wbNewsDetail = FindViewById<WebView>(Resource.Id.wbNewsDetail);

            // Blocks the UI thread until the worker below signals, so everything after WaitOne can
            // read newsModel and galleryModel as fully loaded.
            var resetEvent = new ManualResetEvent(false);

            System.Threading.ThreadPool.QueueUserWorkItem(arg =>
            {
                var service = new NewsService();
                var newsResult = service.GetAllSolr(new ParamService()
                {
                    Url = AppSettings.ApiUrl + string.Format(AppSettings.GetNewsDetail , newsId)
                });
                // newsModel is null when the search fails or returns no document, and the screen
                // then closes.
                newsModel = newsResult?.response?.docs?.FirstOrDefault();

                var galleryService = new GalleryService();

                // The gallery URL is formatted with the article's first gallery entry; when the
                // article or its galleries are null that argument is null, which string.Format
                // writes as empty text.
                var galleryResult = galleryService.GetAllSolr(new ParamService()
                {
                    Url = string.Format(AppSettings.GetGalleries, newsModel?.Galleries?.FirstOrDefault())
                });

                if(galleryResult != null)
                    galleryModel = galleryResult.response.docs?.FirstOrDefault();

                resetEvent.Set();
            });

            // Everything below reads newsModel and galleryModel, so it must run only after the
            // worker has assigned both.
            resetEvent.WaitOne();
            if (newsModel == null)
            {
                Finish();
                return;
            }

            txtNewsTitle.Text = newsModel.Title_en;
            txtNewsTitle.SetTypeface(RobotoBlack, TypefaceStyle.Bold);
            txtNewsDescription.Text = newsModel.Description_en;
            txtNewsDescription.SetTypeface(RobotoLight, TypefaceStyle.Normal);
            txtNewsAuthor.Text = newsModel.GetAuthors().ToUpper();
            txtNewsAuthor.SetTypeface(RobotoBold, TypefaceStyle.Bold);

            // The tracked screen name carries the article id, so each article is reported
            // separately.
            AnalyticsHelper.TrackScreen(this , $"Detalle_nota_{newsModel.Id}");

            // The category label comes from the last part of the first slug, while its text colour
            // and the separator colour come from the first part.
            if (!string.IsNullOrEmpty(newsModel.Nodes_slug?.FirstOrDefault()))
            {
               txtNewsCategory.Text = newsModel.Nodes_slug.FirstOrDefault().ToUpper().GetParsedLastCategoryName();
               txtNewsCategory.SetTypeface(RobotoBlack, TypefaceStyle.Bold);
               txtNewsCategory.SetTextColor(Color.ParseColor(AppHelper.GetCategoryColor(newsModel.Nodes_slug.FirstOrDefault().GetParsedFirstCategoryName())));
               separatorView.SetBackgroundColor(Color.ParseColor(AppHelper.GetCategoryColor(newsModel.Nodes_slug.FirstOrDefault().GetParsedFirstCategoryName())));
            }

            txtNewsDate.SetTypeface(RobotoRegular, TypefaceStyle.Normal);
            // The publication date is shown as relative time in Spanish culture.
            txtNewsDate.Text = Convert.ToDateTime(newsModel.PublicationDate).TimeAgo(CultureInfo.GetCultureInfo("es"));
            txtNewsSeparator.SetTypeface(RobotoRegular, TypefaceStyle.Normal);
 
            // Both branches swap justified text for left alignment; dark mode also wraps the body
            // in a font colour and sets the WebView background.
            if (IsDarkModeEnabled())
            {
                newsModel.Content_en = newsModel.Content_en.Replace("text-align:justify", "text-align:left");
                newsModel.Content_en = "<font color='ffffff'>" + newsModel.Content_en + "</font>";
                wbNewsDetail.SetBackgroundColor(Color.ParseColor(GetString(Resource.Color.abc_tint_default)));
            }
            else
            {
                newsModel.Content_en = newsModel.Content_en.Replace("text-align:justify", "text-align:left");
            }

            // The body gets the image-size style prepended and the related block hidden, then is
            // UTF-8 encoded and passed as base64 so LoadData keeps non-ASCII characters intact.
            wbNewsDetail.LoadData(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(RemoveRelatedNotes(UpdateImageSizes(newsModel.Content_en)))), "text/html; charset=utf-8", "base64");
            wbNewsDetail.Settings.JavaScriptEnabled = true;

            marginInFloat = Resources.GetDimension(Resource.Dimension.logo_left_margin);
            // Both animators run 500 ms between the resting and hidden X, in opposite directions,
            // and are reused by OnScrollChange.
            HideImageCover = ObjectAnimator.OfFloat(imgNewsCover, View.X, marginInFloat, (-marginInFloat * 4)).SetDuration(500);
            ShowImageCover = ObjectAnimator.OfFloat(imgNewsCover, View.X, (-marginInFloat * 4), marginInFloat).SetDuration(500);

            // With a cover URL the image is loaded, slides in and closes the screen with a fade
            // when tapped; without one it is removed and the title and category get transition
            // names instead.
            if (!string.IsNullOrEmpty(newsCoverImageUrl))
            {
                imgNewsCover.Visibility = ViewStates.Visible;
                Glide.With(this).Load(newsCoverImageUrl).Into(imgNewsCover);
                imgNewsCover.Click += (x, e) =>
                {
                    Finish();
                    OverridePendingTransition(Resource.Animation.fade_in, Resource.Animation.fade_out);
                };
                ShowImageCover.Start();
            }
            else
            {
                imgNewsCover.Visibility = ViewStates.Gone;
                txtNewsTitle.TransitionName = GetString(Resource.String.transition_news_title);
                txtNewsCategory.TransitionName = GetString(Resource.String.transition_news_category);
            }

            // Only TypeOne registers the scroll and touch listeners, so cover sliding and
            // touch-to-close happen only for that template.
            if (newsDetailType == NewsListTemplate.TypeOne)
            {
                SetupActionbar(false , newsModel.Nodes_slug?.FirstOrDefault()?.Replace("-", " ")?.FirstCharToUpper(), false);
                scrollView.SetOnScrollChangeListener(this);
                scrollLayout.SetOnTouchListener(this);
            }
            else
            {
                // Other templates show a back arrow and take the title from the last category name
                // part.
                SetupActionbar(true, newsModel.Nodes_slug?.FirstOrDefault()?.Replace("-", " ")?.GetParsedLastCategoryName()?.FirstCharToUpper(), true);
            }

            shareButton.Click += (sender, e) =>
            {
                StartShareIntent();
            };

            // When the gallery has no media, the article's own media sizes are added as one JSON
            // "image" entry so the pager still has a page; a null galleryModel makes the
            // comparison false and skips this.
            if (galleryModel?.MediaSizesPaths?.Count == 0)
            {
                galleryModel.MediaSizesPaths.Add(JsonConvert.SerializeObject(newsModel.MediaSizesPaths));
                galleryModel.Discriminator.Add("image");
            }

            imageGalleryViewpager.Adapter = new ImageGalleryAdapter(SupportFragmentManager, galleryModel, this);
        }

        /// <summary>
        /// Every menu item is reported as handled; Home goes back and, for TypeOne, also finishes
        /// with a fade.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:

                    base.OnBackPressed();
                    ReturnPreviousActivity();
                    return true;

                default:

                    return true;
            }
        }

        /// <summary>
        /// Example: id 42 and title "Big news" give SiteUrl + "/42_" followed by
        /// BuildUrlForSharing("Big-news"), placed after the title in the shared text.
        /// </summary>
        private void StartShareIntent()
        {
            var siteUrl = $"{AppSettings.SiteUrl}/{newsModel.Id}";
            var urlForSharing = AppHelper.BuildUrlForSharing(newsModel.Title_en.Replace(" ", "-"));
            var shareUrl = $"{siteUrl}_{urlForSharing}";
            var shareIntent = new Intent(Intent.ActionSend);
                shareIntent.SetType("text/plain");
                shareIntent.PutExtra(Intent.ExtraSubject, "");
                shareIntent.PutExtra(Intent.ExtraText, newsModel.Title_en + ". Vea la nota aquí: " + shareUrl);
                shareIntent.PutExtra(Intent.ExtraTitle, newsModel.Title_en);
                StartActivity(Intent.CreateChooser(shareIntent, GetString(Resource.String.share_message)));
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            ReturnPreviousActivity();
        }

        /// <summary>
        /// Images are sized to a third of the screen width with proportional height, so a 1080px
        /// wide screen gives 360px; the style block is prepended before the article HTML.
        /// </summary>
        private string UpdateImageSizes(string html)
        {
            var metrics = Resources.DisplayMetrics;
            var maxWidth = metrics.WidthPixels / 3;
            var css = "<head><style>img{width:" + maxWidth + "px; height:auto;} figure{margin-left:-5px;}</style></head>";
            return css + html;
        }

        /// <summary>
        /// Only an exact match of this opening tag text is hidden; the block stays in the HTML with
        /// display:none.
        /// </summary>
        private string RemoveRelatedNotes(string html)
        {
            return html.Replace("<div class=\"related\">", "<div class=\"related\" style=\"display:none\">");
        }


        /// <summary>
        /// Down records the start RawY; any other event, Cancel included, whose RawY is greater
        /// closes the screen through ReturnPreviousActivity. Returning true consumes every event on
        /// the layout.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            if (e.Action == MotionEventActions.Down)
            {
                initialDownYCoord = e.RawY;
            }

            if (e.Action == MotionEventActions.Cancel)
            {
                if (e.RawY > initialDownYCoord)
                {
                    ReturnPreviousActivity();
                }
            }
            else
            {
                if (e.RawY > initialDownYCoord)
                {
                    ReturnPreviousActivity();
                }
            }

            return true;
        }

        /// <summary>
        /// Does nothing unless the template is TypeOne, so other templates rely on the base back
        /// handling alone.
        /// </summary>
        private void ReturnPreviousActivity()
        {
            if (newsDetailType == NewsListTemplate.TypeOne)
            {
                initialDownYCoord = 0;
                Finish();
                OverridePendingTransition(Resource.Animation.fade_in, Resource.Animation.fade_out);
            }
        }

        /// <summary>
        /// Scrolling down starts the hide animation and scrolling up the show animation; a start is
        /// skipped while that animator runs or when the image already sits at its target X.
        /// </summary>
        public void OnScrollChange(NestedScrollView v, int scrollX, int scrollY, int oldScrollX, int oldScrollY)
         {
             var currentX = imgNewsCover.GetX();
 
             if (oldScrollY < scrollY) // down
             {
                 if (!HideImageCover.IsRunning && currentX != (-marginInFloat * 4)) HideImageCover.Start();
             }
             else if (oldScrollY > scrollY) // up
             {
                 if (!ShowImageCover.IsRunning && currentX != marginInFloat) ShowImageCover.Start();
             }
         }

         /// <summary>
         /// Prefers MediaUrl, then the first non-empty gallery media URL, and returns an empty
         /// string when neither exists.
         /// </summary>
         string GetVideoFromSelectedNews(NewsModel news)
         {
            var galleryImageMedia = news.GalleryMediaUrls.FirstOrDefault(x => !string.IsNullOrEmpty(x));

             if (string.IsNullOrEmpty(news.MediaUrl))
             {
                 if (string.IsNullOrEmpty(galleryImageMedia))
                     return string.Empty;

                 return galleryImageMedia;
             }
 
             return news.MediaUrl;
         }
     }
 }
