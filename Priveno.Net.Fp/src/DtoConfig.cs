/*
 * Two configuration records keyed by a decimal ConfigId: DtoConfigInfo holds status metadata,
 * while DtoConfigData carries client and server payloads as strings, each paired with its own
 * checksum string.
 */
using System;

namespace Priveno.Net.Fp
{
    public class DtoConfigInfo
    {
        public decimal ConfigId { get; set; }
        public bool IsActive { get; set; }
        public DateTime LastUpdated { get; set; }
        public string Description { get; set; }
    }

    public class DtoConfigData
    {
        public decimal ConfigId { get; set; }
        public string Description { get; set; }
        public string ConfigClientCompressed { get; set; }
        public string ConfigServerCompressed { get; set; }
        public string ConfigClientCompressedChecksum { get; set; }
        public string ConfigServerCompressedChecksum { get; set; }
    }
}
