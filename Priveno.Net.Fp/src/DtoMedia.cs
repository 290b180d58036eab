/*
 * Carries one piece of media for a form: system, form and media ids, type, checksum and a byte
 * payload, plus the MediaChunk and MediaChunkCount integers.
 */
namespace Priveno.Net.Fp
{
    public class DtoMedia
    {
    public int      SystemId          { get; set; }
    public decimal  FormId            { get; set; }
    public decimal  MediaId           { get; set; }
    public string   MediaType         { get; set; }
    public string   MediaChecksum     { get; set; }
    public byte[]   MediaData         { get; set; }
    public int      MediaChunk        { get; set; }
    public int      MediaChunkCount   { get; set; }
    }
}
