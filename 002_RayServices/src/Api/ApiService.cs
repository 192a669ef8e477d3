/*
 * Gives Solr-backed services one call that fetches parameters.Url and deserializes it as
 * SolrResponse<T>, or the default on any failure.
 */
using Ray.Common;
using Ray.Models.Models.Solr;

namespace Ray.Services.Api
{
    public class ApiService<T>
    {
        public SolrResponse<T> GetAllSolr(ParamService parameters)
        {
            return new Services().Get<SolrResponse<T>>(parameters);
        }
    }
}
