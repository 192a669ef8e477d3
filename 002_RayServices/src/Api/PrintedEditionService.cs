/*
 * Binds the shared Solr fetch to PrintEditionModel; it adds no members.
 */
using Ray.Models.Models.PrintEdition;


namespace Ray.Services.Api
{
    public class PrintedEditionService : ApiService<PrintEditionModel>
    {

    }
}
