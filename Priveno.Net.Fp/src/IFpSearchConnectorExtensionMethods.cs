using System.Threading;
using System.Threading.Tasks;

namespace Priveno.Net.Fp
{
    /// <summary>
    /// Extension methods for IFpSearchConnector
    /// </summary>
    public static class IFpSearchConnectorExtensionMethods
    {
        // Runs a search against a remote connector (for service UDL connectors)
        public static Task<IFpSearchResponse> RunSearch(this IFpSearchConnector connector, IFpSearchRequest request) => FpRemoteTask.ClientComplete(connector.SearchRemote(request), CancellationToken.None);

        // Runs a retrieve against a remote connector (for service UDL connectors)
        public static Task<IFpSearchResponse> RunRetrieve(this IFpSearchConnector connector, IFpRetrieveRequest request) => FpRemoteTask.ClientComplete(connector.RetrieveRemote(request), CancellationToken.None);
    }

    // The kind of connector
    public enum ConnectorType
    {
        None = 0,
        Export = 1,
        Search = 2
    }
}
