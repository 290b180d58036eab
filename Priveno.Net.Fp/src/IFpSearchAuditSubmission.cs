/*
 * Audit parameters, keyed by name, submitted for a search, with state data.
 */
using System.Collections.Generic;

namespace Priveno.Net.Fp
{
    public interface IFpSearchAuditSubmission
    {
        string SearchId { get; set; }
        Dictionary<string,string> AuditParameters { get; set; }
        string StateData { get; set; }
    }
}
