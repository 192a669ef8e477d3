/*
 * Builds news lists for a category and runs a weighted text search, all through Solr queries. The
 * home category takes three chained lookups: the main node, that node's layout instance, then the
 * news whose ids the instance lists, put back in the instance's asset order. Other categories use
 * the node's layout instance, paged by from and take, when the node is diagrammable, and a plain
 * category-name listing otherwise. Most lookups use null-conditional access, so a failed request
 * usually ends in null or an empty list.
 */
using Ray.Common;
using Ray.Common.Helpers;
using Ray.Models.Models.Layoutinstance;
using Ray.Models.Models.News;
using Ray.Models.Models.Node;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ray.Services
{
    public class NewsService : Api.ApiService<NewsModel>
    {
        /// <summary>
        /// Reorders news to follow the comma-separated id list; for example, "7,3,9" with news
        /// whose ids are 3 and 7 gives [7, 3]. Ids with no match are dropped, a repeated id adds
        /// its item twice, and news not listed are left out. If assetsIds is null or has a
        /// non-numeric piece, the exception path returns the input list unchanged.
        /// </summary>
        private List<NewsModel> OrderNewsByLayoutInstanceIdsResult(List<NewsModel> news, string assetsIds)
        {
            try
            {
                var orderedNews = new List<NewsModel>();
                assetsIds.Split(',').ToList().ForEach(id =>
                {
                    if (news.Any(x => x.Id == Convert.ToInt32(id))) {
                        orderedNews.Add(news.First(x => x.Id == Convert.ToInt32(id)));
                    }
                   
                });
                return orderedNews;
            }
            catch (Exception)
            {
                return news;
            }
        }
        /// <summary>
        /// from and take page only the diagrammable path, since the home path passes 0 and 0;
        /// categoryName is used only by the plain listing.
        /// </summary>
        public List<NewsModel> GetByCategory(int id, int from, int take, string categoryName = null)
        {
            var assetsService = new Api.AssetsService();
            var returnList = new List<NewsModel>();

            if (id == AppSettings.HomeId)
            {
                // Some settings, such as GetMainNode here, are used as full URLs, while others are
                // appended to AppSettings.ApiUrl.
                var mainNode = new Api.NodeService().GetAllSolr(new ParamService
                {
                    Url = AppSettings.GetMainNode
                });

                // The Id of the first main-node doc picks the category whose layout instance is
                // fetched.
                var layoutInstances = assetsService.GetAllSolr(new ParamService
                {
                    Url = AppSettings.ApiUrl + string.Format(AppSettings.GetAssetsIdByCategory, mainNode?.response?.docs?.FirstOrDefault()?.Id)
                });

                var news = GetAllSolr(new ParamService
                {
                    Url = AppSettings.ApiUrl + string.Format(AppSettings.GetNewsForListingHome, SolrHelper.BuildIdsForSolrQuery(layoutInstances?.response?.docs?.FirstOrDefault()?.AssetIds, 0, 0))
                })?.response?.docs?.ToList();

                // The fetched news are put back in the layout's asset order.
                returnList = OrderNewsByLayoutInstanceIdsResult(news, layoutInstances?.response?.docs?.FirstOrDefault()?.AssetIds);
            }
            else
            {
                var nodeService = new Api.NodeService();
                var nodePropertiesResult = nodeService.GetAllSolr(new ParamService
                {
                    Url = string.Format(AppSettings.GetNodeDetail, id)
                });

                // If the node lookup fails or finds nothing, node is null and the news are listed by
                // category name.
                var node = nodePropertiesResult?.response?.docs?.FirstOrDefault();

                if (node?.IsDiagrammable == true)
                {

                    var layoutInstancesResult = assetsService.GetAllSolr(new ParamService
                    {
                        Url = AppSettings.ApiUrl + string.Format(AppSettings.GetAssetsIdByCategory, id)
                    });

                    var layoutInstanceTakeAssets = SolrHelper.BuildIdsForSolrQuery(layoutInstancesResult.response.docs?.FirstOrDefault()?.AssetIds, from, take);

                    // With no asset ids to query, returnList stays the empty list created above.
                    if (!string.IsNullOrEmpty(layoutInstanceTakeAssets))
                    {
                        returnList = GetAllSolr(new ParamService
                        {
                            Url = AppSettings.ApiUrl + string.Format(AppSettings.GetNewsForListingHome, layoutInstanceTakeAssets)
                        })?.response?.docs?.ToList();
                    }
                }
                else
                {
                    // The lowercased category name and the from and take values fill the listing
                    // URL.
                    returnList = GetAllSolr(new ParamService
                    {
                        Url = AppSettings.ApiUrl + string.Format(AppSettings.GetNewsForListing, categoryName.ToLower(), from, take)
                    })?.response?.docs?.ToList();
                }

            }

            return returnList;
        }

        public List<NewsModel> SearchNews(string searchText)
        {
            var parameters = new ParamService();
            // The text is escaped before it goes into the URL. It is also wrapped in quotes, so it
            // is matched as a phrase in each field; its own backslashes and quotes are escaped so
            // they stay inside the phrase.
            searchText = searchText.Replace("\\", "\\\\").Replace("\"", "\\\"");
            // Title matches weigh most (boost 10), then keywords (5), description (1) and full
            // text (0.1), with results sorted by score. searchText must not be null, since Replace
            // is called on it.
            parameters.Url = string.Format(AppSettings.GetSearch,
                        "Title_en:\"" + Uri.EscapeDataString(searchText) + "\"^10 OR "
                        + "Keywords_en:(\"" + Uri.EscapeDataString(searchText) + "\")^5 OR "
                        + "Description_en:(\"" + Uri.EscapeDataString(searchText) + "\")^1 OR "
                        + "textSearch:(\"" + Uri.EscapeDataString(searchText) + "\")^0.1&sort=score desc"
                        );

            // Null when the request fails, as with the category lists.
            return GetAllSolr(parameters)?.response?.docs?.ToList();
        }
    }
}
