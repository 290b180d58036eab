/*
 * Host, port and path at which a named search connector is reached.
 */
namespace Priveno.Net.Fp
{
    public interface IFpSearchAPIConnectorLocation
    {
        string ConnectorName { get; set; }
        string Host { get; set; }
        int Port { get; set; }
        string Path { get; set; }
    }
}
