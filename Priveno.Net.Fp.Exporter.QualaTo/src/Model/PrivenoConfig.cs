using System.Linq;

namespace Priveno.Net.Fp.Exporter.QualaTo.Model
{
    /// <summary>
    /// Settings copied per export and passed to the service helpers.
    /// </summary>
    public class PrivenoConfig
    {
        /// <summary>
        /// These four flags come from the Word and PDF completed/published settings.
        /// </summary>
        public bool docIsCompleted { get; set; }
        public bool docIsPublished { get; set; }
        public bool pdfIsCompleted { get; set; }
        public bool pdfIsPublished { get; set; }

        /// <summary>
        /// The file name, passed in from priveno setting SavedFileName for all files saved
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// Where to save the doucment
        /// </summary>
        public string DocumentPath { get; set; }
        /// <summary>
        /// Where to save the templates
        /// </summary>
        public string TemplatesPath { get; set; }

        /// <summary>
        /// Holds the base address, not the method path.
        /// </summary>
        public string EndPointUrl { get; set; }

        /// <summary>
        /// The export user name from the form properties.
        /// </summary>
        public string User { get; set; }

    }
}
