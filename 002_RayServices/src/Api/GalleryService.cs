/*
 * Binds the shared Solr fetch to GalleryModel; it adds no members.
 */
using Ray.Models.Models.Gallery;

namespace Ray.Services.Api
{
    public class GalleryService : ApiService<GalleryModel>
    {


    }
}
