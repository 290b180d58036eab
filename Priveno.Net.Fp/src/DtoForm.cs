using Newtonsoft.Json;

namespace Priveno.Net.Fp
{
    public class DtoFile
    {
        /// <summary>
        /// The Id of the form in the forms table that references the file
        /// </summary>
        public decimal FormId { get; set; }
        /// <summary>
        /// Original file name
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// Determines which storage section the file is stored in
        /// </summary>
        public string FileType { get; set; }
        /// <summary>
        /// Base64 encode the bytes of the file to get a checksum for integrity validation
        /// </summary>
        public string FileChecksum { get; set; }
        /// <summary>
        /// Bytes of the file
        /// </summary>
        public byte[] FileData { get; set; }

        /// <summary>If zero of one then the entire file contents has been supplied</summary>
        public int FileChunk { get; set; }
        /// <summary>
        /// Per the FileChunk note, a FileChunk of 0 or 1 means FileData holds the whole file.
        /// Otherwise this count gives the total number of chunks.
        /// </summary>
        public int FileChunkCount { get; set; }
    }

    public class DtoForm
    {
    }
}
