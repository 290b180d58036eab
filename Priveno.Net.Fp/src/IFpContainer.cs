/*
 * Declares a wrapper around content held as a raw byte list, with lock, checksum and RSA signature
 * members alongside it. Content goes in through SetContent and comes back out through GetContent
 * or GetContentAsJson. Encryption is applied and removed by separate calls. PostDeserialize
 * receives the crypto, date-time and user providers the container works with once it has been
 * deserialized.
 */
namespace Priveno.Net.Fp
{
    using System.Collections.Generic;

    public interface IFpContainer
    {
        decimal ContentId { get; set; }

        int KeyVersion { get; set; }

        List<byte> ContentRawData { get; set; }

        double PercentComplete { get; set; }

        string ObjectState { get; set; }

        IFpDateTime SignDateTime { get; set; }

        IFpRsaSignature Signature { get; set; }

        bool IsLocked { get; set; }

        string Checksum { get; set; }

        string TypeName { get; set; }

        string Hyperlink { get; set; }

        bool Lock();

        void SetContent<T>(T content);

        void ApplyContentEncryption();

        void RemoveContentEncryption();

        T GetContent<T>();

        string GetContentAsJson();

        bool VerifyChecksum();

        RsaVerificationOutcome VerifySignature();

        void PostDeserialize(IFpCryptoCompClientProvider cryptoCompProvider, IFpDateTimeProvider dateTimeProvider, IFpUser userProfile);
    }
}
