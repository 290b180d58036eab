/*
 * Tells what IFpSearchResponse.ResponseContent holds: a shortlist set or a retrieve result.
 */
namespace Priveno.Net.Fp
{
    public enum SearchResponseType
    {
        ShortlistSet = 0,
        RetrieveResult = 1
    }
}
