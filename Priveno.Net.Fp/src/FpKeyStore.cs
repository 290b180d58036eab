/*
 * Internal class with only a public parameterless constructor and no state.
 */
namespace Priveno.Net.Fp
{
    internal class FpKeyStore
    {
        public FpKeyStore() { }
    }
}
