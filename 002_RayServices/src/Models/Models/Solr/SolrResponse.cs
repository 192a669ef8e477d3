using System.Collections.Generic;

namespace Ray.Models.Models.Solr
{
    /// <summary>
    /// A Solr select answer, named as Solr writes it.
    /// </summary>
    public class SolrResponse<T>
    {
        public SolrResult<T> response { get; set; }
    }

    public class SolrResult<T>
    {
        public int numFound { get; set; }
        public int start { get; set; }
        public List<T> docs { get; set; }
    }
}
