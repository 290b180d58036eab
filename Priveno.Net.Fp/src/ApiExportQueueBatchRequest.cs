using Newtonsoft.Json.Linq;

namespace Priveno.Net.Fp
{
    public class ApiExportQueueBatchRequest
    {
        /// <summary>
        /// Maximum number of items to export in one batch. Value 0 means export all
        /// </summary>
        public int maxBatchSize { get; set; } = 10;

        /// <summary>
        /// Destination name
        /// </summary>
        public string destName { get; set; }
    }
}
