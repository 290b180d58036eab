/*
 * Carries content as a string with its serialization type, type name, action and hash digest.
 */
namespace Priveno.Net.Fp
{
    public interface IFpPayload
    {
        string Content { get; set; }

        string SerializationType { get; set; }

        string TypeName { get; set; }

        string Action { get; set; }

        string HashDigest { get; set; }
    }
}
