using System.Threading.Tasks;

namespace Priveno.Net.Fp6 {
    /// <summary>
    ///    API for an FP6 Search Connector
    /// </summary>
    public interface IFp6SearchConnector {

        /// <summary>
        /// Asynchronous; a search connector answers search, fetches a record and describes itself.
        /// </summary>
        Task<Fp6SearchResponse> Search(Fp6SearchRequestBody requestBody);
        Task<Fp6RetrieveResponse> Retrieve(Fp6RetrieveRequestBody requestBody);
        Task<Fp6SearchConnAbout> About();


    }
}
