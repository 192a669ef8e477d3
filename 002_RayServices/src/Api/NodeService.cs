/*
 * Binds the shared Solr fetch to NodeModel, which NewsService uses for node lookups.
 */
using Ray.Models.Models.Node;

namespace Ray.Services.Api
{
    public class NodeService : ApiService<NodeModel>
    {
    }
}
