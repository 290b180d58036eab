/*
 * Connection settings for a named connector: host, port, path, API key and proxy details.
 */
namespace Priveno.Net.Fp
{
    public class DtoConnConnection
    {
        public string ConnectorName { get; set; } = "";
        public string Host { get; set; } = "";
        /// <summary>
        /// Stays 443 with the parameterless constructor; the other constructor overwrites it.
        /// </summary>
        public int PortNo { get; set; } = 443;
        public string Path { get; set; } = "";
        public string ApiKey { get; set; } = "";
        public string ProxyServer { get; set; } = "";
        public string ProxyAccount { get; set; } = "";
        public string ProxyPassword { get; set; } = "";

        public DtoConnConnection()
        {
        }

        /// <summary>
        /// Sets every member except ProxyAccount and ProxyPassword, which keep their empty-string
        /// defaults; null arguments replace the empty-string defaults with null.
        /// </summary>
        public DtoConnConnection(string connectorName, string host, int portNo, string path, string apiKey, string proxyServer, int proxyPort)
        {
            ConnectorName = connectorName;
            Host = host;
            PortNo = portNo;
            Path = path;
            ApiKey = apiKey;
            ProxyServer = proxyServer;
            ProxyPortNo = proxyPort;
        }

        /// <summary>
        /// Has no initializer, so it is 0 unless the seven-argument constructor or the setter
        /// supplies a value.
        /// </summary>
        public int ProxyPortNo { get; set; }
    }
}
