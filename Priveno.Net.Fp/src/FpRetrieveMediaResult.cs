/*
 * Answers a media request with the search id, the media data and type as strings, and state data.
 */
namespace Priveno.Net.Fp
{
    public class FpRetrieveMediaResult : IFpRetrieveMediaResult
    {
        public string SearchId { get; set; }

        public string MediaData { get; set; }

        public string MediaType { get; set; }

        public string StateData { get; set; }
    }
}
