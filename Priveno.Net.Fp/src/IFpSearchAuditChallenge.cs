/*
 * Internal interface holding a form definition name and a user message.
 */
#region Namespaces
#endregion

namespace Priveno.Net.Fp
{
    interface IFpSearchAuditChallenge
    {
        string FormDefName { get; set; }
        string UserMessage { get; set; }
    }
}
