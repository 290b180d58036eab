/*
 * Turns audio bytes, with file name and extension, into a string.
 */
namespace Priveno.Net.Fp
{
    public interface IFpTranscriber
    {
        string Transcribe (byte[] audioData, string fileName, string fileExtension);
    }
}
