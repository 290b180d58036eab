/*
 * Page request for a search, with int page values keyed by string.
 */
using System.Collections.Generic;

namespace Priveno.Net.Fp
{
    public interface IFpSearchPageRequest
    {
        string SearchId { get; set; }
        Dictionary<string,int> PageIds { get; set; }
        string StateData { get; set; }

    }
}
