/*
 * Static settings for the app and its services: node and menu ids, the page size, the push and
 * analytics settings, the e-mail pattern, and the search and API address templates, whose {0}, {1}
 * and {2} placeholders callers fill.
 */
namespace Ray.Common
{
    /// <summary>
    /// Addresses of the site's API and search, and the app's fixed settings. Every address is
    /// built from ApiUrl when it is read, so setting ApiUrl moves them all.
    /// </summary>
    public static class AppSettings
    {
        /// <summary>
        /// Can be set at run time; every property below that starts with ApiUrl reads it on each
        /// access.
        /// </summary>
        public static string ApiUrl { get; set; } = "http://localhost:5080/";

        /// <summary>
        /// Node of the home list, which MainActivity requests without paging.
        /// </summary>
        public const int HomeId = 1;
        /// <summary>
        /// Menu that RayApplication.OnCreate reads once.
        /// </summary>
        public const int MenuId = 1;
        /// <summary>
        /// Sent from the main menu as the print edition screen's category id.
        /// </summary>
        public const int PrintEditionNodeId = 40;
        /// <summary>
        /// Rows per category page; in MainActivity a shorter page marks the last one.
        /// </summary>
        public const int CategoryPageSize = 5;
        public const bool EnableAnalytics = true;
        public const string SiteUrl = "https://www.ray.example";
        /// <summary>
        /// Passed to OneSignal's StartInit in RayApplication.
        /// </summary>
        public const string OneSignalAppId = "3f1c5e2a-7b4d-4c8e-9a61-2d5f8b0e6c17";
        /// <summary>
        /// Accepts word characters, dots, plus signs and hyphens before the @, then a domain with
        /// at least one dot-separated part after its first part.
        /// </summary>
        public const string RegexEmailValidation = @"^[\w.+-]+@[\w-]+(\.[\w-]+)+$";

        // Search (Solr) addresses; the relative ones are put after ApiUrl by their callers.
        public static string GetMainNode => ApiUrl + "solr/node/select?q=IsMain:true";
        /// <summary>
        /// {0} is a node id.
        /// </summary>
        public static string GetNodeDetail => ApiUrl + "solr/node/select?q=Id:{0}";
        public static string GetAssetsIdByCategory => "solr/layoutinstance/select?q=NodeId:{0}";
        /// <summary>
        /// {0} is an OR list of ids like the one SolrHelper.BuildIdsForSolrQuery builds; at most
        /// 100 rows come back.
        /// </summary>
        public static string GetNewsForListingHome => "solr/news/select?q=Id:({0})&rows=100";
        /// <summary>
        /// {0} is the slug, {1} the start offset and {2} the row count; results come newest first.
        /// </summary>
        public static string GetNewsForListing => "solr/news/select?q=Nodes_slug:{0}&sort=PublicationDate desc&start={1}&rows={2}";
        public static string GetNewsDetail => "solr/news/select?q=Id:{0}";
        public static string GetSearch => ApiUrl + "solr/news/select?q={0}";
        public static string GetGalleries => ApiUrl + "solr/gallery/select?q=Id:{0}";
        /// <summary>
        /// Newest edition first, by MigrationDate.
        /// </summary>
        public static string GetPrintedEditionByNode => ApiUrl + "solr/printedition/select?q=NodeId:{0}&sort=MigrationDate desc";

        // Site API addresses.
        public static string GetMinimumAppVersion => ApiUrl + "api/app/version";
        /// <summary>
        /// {0} is a menu id such as MenuId.
        /// </summary>
        public static string GetMenu => ApiUrl + "api/menu/{0}";
        public static string GetHeaderJson => ApiUrl + "api/header";
        public static string GetTheme => ApiUrl + "api/theme";
        public static string PostSegments => ApiUrl + "api/notifications/segments";
        /// <summary>
        /// The token endpoint sits at the root, not under api/.
        /// </summary>
        public static string GetToken => ApiUrl + "token";
        public static string GetUserInfo => ApiUrl + "api/account/userinfo";
        public static string UpdateUserProfile => ApiUrl + "api/account/profile";
        public static string RegisterUser => ApiUrl + "api/account/register";
        public static string ForgotPassword => ApiUrl + "api/account/forgotpassword";
        public static string ExternalLogin => ApiUrl + "api/account/externallogin";
        /// <summary>
        /// {0} is a city name.
        /// </summary>
        public static string GetWeatherByCity => ApiUrl + "api/weather?city={0}";
        public static string GetAllowedCities => ApiUrl + "api/weather/cities";
    }
}
