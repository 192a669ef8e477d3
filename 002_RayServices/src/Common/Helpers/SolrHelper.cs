using System.Linq;

namespace Ray.Common.Helpers
{
    public static class SolrHelper
    {
        /// <summary>
        /// Turns comma-separated ids such as "7,3,9" into "7 OR 3 OR 9" for an Id:(...) query.
        /// from 0 and take 0 mean all of them; otherwise only the take ids from from, and an empty
        /// string when that page holds none.
        /// </summary>
        public static string BuildIdsForSolrQuery(string assetIds, int from, int take)
        {
            if (string.IsNullOrEmpty(assetIds))
            {
                return string.Empty;
            }

            var ids = assetIds.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0);
            if (from != 0 || take != 0)
            {
                ids = ids.Skip(from).Take(take);
            }

            return string.Join(" OR ", ids);
        }
    }
}
