/*
 * Carries cipher text with its timestamp, digest, key code, mode and an error flag as plain
 * auto-properties.
 */
using Newtonsoft.Json;

namespace Priveno.Net.Fp
{
    public class DtoCipherData
    {
        public string CipherText { get; set; }
        public string Timestamp { get; set; }
        public string Digest { get; set; }
        public string KeyCode { get; set; }
        public string Mode { get; set; }
        public bool IsError { get; set; }
    }
}
