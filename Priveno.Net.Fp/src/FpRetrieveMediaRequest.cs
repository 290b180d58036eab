/*
 * Asks for one media item by search id and media id, with a size string and state data.
 */
namespace Priveno.Net.Fp
{
    public class FpRetrieveMediaRequest : IFpRetrieveMediaRequest
    {
        public string SearchId { get; set; }

        public string MediaId { get; set; }

        public string MediaSize { get; set; }

        public string StateData { get; set; }
    }
}
