/*
 * Pairs a form definition name with a message for the user.
 */
namespace Priveno.Net.Fp
{
    public class FpSearchAuditChallenge : IFpSearchAuditChallenge
    {
        public string FormDefName { get; set; }

        public string UserMessage { get; set; }
    }
}
