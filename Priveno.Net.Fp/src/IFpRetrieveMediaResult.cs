/*
 * Media data and type returned for a search, with its state data.
 */
namespace Priveno.Net.Fp
{
    public interface IFpRetrieveMediaResult
    {
        string SearchId { get; set; }
        string MediaData { get; set; }
        string MediaType { get; set; }
        string StateData { get; set; }

    }
}
