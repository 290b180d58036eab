/*
 * Request for one media item by id and size within a search.
 */
namespace Priveno.Net.Fp
{
    public interface IFpRetrieveMediaRequest
    {
        string SearchId { get; set; }
        string MediaId { get; set; }
        string MediaSize { get; set; }
        string StateData { get; set; }
    }
}
