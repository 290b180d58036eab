/*
 * Carries the audit parameters for one search as string pairs, along with its search id and state
 * data.
 */
using System.Collections.Generic;

namespace Priveno.Net.Fp
{
    public class FpSearchAuditSubmission : IFpSearchAuditSubmission
    {
        public string SearchId { get; set; }

        public Dictionary<string,string> AuditParameters { get; set; }

        public string StateData { get; set; }
    }
}
