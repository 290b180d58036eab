/*
 * Pairs a form id with its custom icon as a Base64 string.
 */
namespace Priveno.Net.Fp
{
    public interface IFpFormIconSummary
    {
        decimal FormId { get; set; }

        string IconBase64 { get; set; }
    }
}
