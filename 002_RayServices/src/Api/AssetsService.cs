/*
 * Binds the shared Solr fetch to LayoutInstanceModel, which NewsService uses for asset ids.
 */
using Ray.Models.Models.Layoutinstance;

namespace Ray.Services.Api
{
    public class AssetsService : ApiService<LayoutInstanceModel>
    {

       
    }
}
