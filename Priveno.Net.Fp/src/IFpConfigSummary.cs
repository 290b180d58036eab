/*
 * Declares a compact config summary holding data version, validity start and encryption key
 * version.
 */
namespace Priveno.Net.Fp
{
    public interface IFpConfigSummary
    {
        decimal DataVersion { get; set; }

        IFpDateTime ValidFrom { get; set; }

        int EncryptionKeyVersion { get; set; }
    }
}
