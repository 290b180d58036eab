/*
 * Says where a named connector is reached, by host, port and path, with no checks on any of them.
 */
namespace Priveno.Net.Fp
{
    public class FpSearchAPIConnectorLocation : IFpSearchAPIConnectorLocation
    {
        public string ConnectorName { get; set; }

        public string Host { get; set; }

        public int Port { get; set; }

        public string Path { get; set; }
    }
}
