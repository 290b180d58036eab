/*
 * A search reply; ResponseType says whether ResponseContent, typed as object, holds a shortlist
 * set or a retrieve result.
 */
using System.Collections.Generic;

namespace Priveno.Net.Fp
{
    public interface IFpSearchResponse
    {
        string SearchId { get; set; }
        decimal SearchFormDefId { get; set; }
        string ResponseIconPng { get; set; }
        string ConnectorAssignment { get; set; }
        SearchResponseType ResponseType { get; set; }
        object ResponseContent { get; set; }
        Dictionary<string, string> StateData { get; set; }
    }
}
