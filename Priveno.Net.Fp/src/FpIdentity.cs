/*
 * Plain holder for an identity's name, authentication type and authenticated flag.
 */
namespace Priveno.Net.Fp
{
    public class FpIdentity
    {
        public string Name { get; set; }
        public string AuthenticationType { get; set; }
        public bool IsAuthenticated { get; set; }
    }
}
