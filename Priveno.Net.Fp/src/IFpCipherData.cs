/*
 * Declares a public contract for cipher data with mode, key code, cipher text, timestamp, digest
 * and error flag. It turns typed payloads and DtoCipherData into each other, offers a JSON stream
 * of the payload, and provides digest, timestamp and whole-content integrity checks.
 */
using System;
using System.IO;

namespace Priveno.Net.Fp
{
  public interface IFpCipherData
  {
    void PopulateFromPayload<T>(T value, string mode);
    void PopulateFromDto(DtoCipherData dtoCipherData);
    T GetPayload<T>();
    T GetPayload<T>(DtoCipherData dtoCipherData);
    Stream GetPayloadJsonStream();
    DtoCipherData GetDtoCipherData();
    DtoCipherData GetDtoCipherData<T>(T value, string mode);
    bool CheckDigest();
    bool CheckTimestamp();
    String Mode { get; set; }
    String KeyCode { get; set; }
    String CipherText { get; set; }
    String Timestamp { get; set; }
    String Digest { get; set; }
    Boolean IsError { get; set; }

    IntegrityCheckResult CheckAllContent();
  }
}
