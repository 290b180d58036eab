/*
 * Wraps a payload for transport as encrypted text with a random key code, a UTC timestamp and a
 * salted SHA-256 digest. PopulateFromPayload builds these fields from a value, and PopulateFromDto
 * copies them from a DtoCipherData. The payload is read back through GetPayload,
 * GetPayloadJsonStream or GetDtoCipherData. Every populate and read path first runs
 * CheckAllContent and throws unless it returns Ok. A payload therefore stops being readable once
 * its timestamp leaves the window around the current time from the date time provider.
 */
using System;
using System.Text;
using System.IO;

namespace Priveno.Net.Fp
{
    [Serializable]
    public class FpCipherData : System.MarshalByRefObject, IFpCipherData
    {
        /// <summary>
        /// Supplies the random bytes, encryption, decryption and salted hashing used by every
        /// method.
        /// </summary>
        private readonly IFpCryptoCompClientProvider _cc;
        private readonly IFpDateTimeProvider _dtp;
        /// <summary>
        /// Half-width in seconds of the accepted timestamp range, applied on both sides of the
        /// current time.
        /// </summary>
        private readonly int _tsWindow;
        /// <summary>
        /// Encryption key; its Base64 form is also part of the digest input, so data checked under
        /// a different key fails DigestIncorrect.
        /// </summary>
        private readonly byte[] _key;

        /// <summary>
        /// FpCipherData constructor. This object holds the encrypted, timestamped and digested
        /// cipher data component of a payload.
        /// </summary>
        /// <param name="dateTimeProvider">The accurate date time provider.</param>
        /// <param name="cryptoCompClientProvider">The crypto component client provider.</param>
        /// <param name="timestampWindow">The accepted time window in seconds accross two systems.</param>
        /// <param name="key">The key.</param>
        public FpCipherData(IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoCompClientProvider, int timestampWindow, byte[] key)
        {
            this._cc = cryptoCompClientProvider;
            this._dtp = dateTimeProvider;
            this._tsWindow = timestampWindow;
            this._key = key;
        }

        public void PopulateFromPayload<T>(T value, string mode)
        {
            this.Mode = mode;
            // The key code is 32 random bytes in Base64, so each population gets a fresh value
            // that also enters the digest.
            this.KeyCode = FpLib.ByteToBase64(this._cc.MakeRandomBytes(32));
            this.CipherText = FpExtensions.SerializeToString<T>(value, this._cc, this._key, false);
            this.Timestamp = this._dtp.GetUtcNow().DateTimeString;
            // The digest is computed last because it covers CipherText, Timestamp and KeyCode,
            // which must already be set.
            this.Digest = this._cc.SaltedSha256Hash(this.MakeStringForDigest());

            var result = this.CheckAllContent();
            if (result != IntegrityCheckResult.Ok)
            {
                throw new Exception("Failed content check: " + result.ToString());
            }
        }

        /// <summary>
        /// Fields are copied first and checked afterwards, so an exception still leaves the
        /// received values on this object.
        /// </summary>
        public void PopulateFromDto(DtoCipherData cipherData)
        {
            this.CipherText = cipherData.CipherText;
            this.Digest = cipherData.Digest;
            this.KeyCode = cipherData.KeyCode;
            this.Mode = cipherData.Mode;
            this.Timestamp = cipherData.Timestamp;
            
            var result = this.CheckAllContent();
            if (result != IntegrityCheckResult.Ok)
            {
                throw new Exception("Failed content check: " + result.ToString());
            }
        }

        public T GetPayload<T>()
        {
            var result = this.CheckAllContent();
            if (result == IntegrityCheckResult.Ok)
            {
                // Only reached after both checks pass; deserialization uses the same key and flag
                // that PopulateFromPayload used to serialize.
                return FpExtensions.Deserialize<T>(this.CipherText, this._cc, this._key, false);
            }
            else
            {
                throw new Exception("Integrity fail: " + result.ToString());
            }
        }

        /// <summary>
        /// The content check runs twice, once inside PopulateFromDto and again in GetPayload, and
        /// both runs compare against the current time.
        /// </summary>
        public T GetPayload<T>(DtoCipherData dtoCipherData)
        {
            this.PopulateFromDto(dtoCipherData);
            return this.GetPayload<T>();
        }

        public System.IO.Stream GetPayloadJsonStream()
        {
            var result = this.CheckAllContent();
            if (result == IntegrityCheckResult.Ok)
            {
                // Bypasses FpExtensions.Deserialize and returns the decrypted text as UTF-8 bytes
                // in a new stream positioned at its start.
                string jsonString = this._cc.DecryptText(FpLib.Base64ToByte(this.CipherText), this._key);
                byte[] byteArray = Encoding.UTF8.GetBytes(jsonString);
                return new MemoryStream(byteArray);

            }
            else
            {
                throw new Exception("Integrity fail: " + result.ToString());
            }   
        }

        public DtoCipherData GetDtoCipherData()
        {
            var result = this.CheckAllContent();
            if (result == IntegrityCheckResult.Ok)
            {
                DtoCipherData dtoCipherData = new DtoCipherData
                {
                    CipherText = this.CipherText,
                    Digest = this.Digest,
                    KeyCode = this.KeyCode,
                    Mode = this.Mode,
                    Timestamp = this.Timestamp
                };
                return dtoCipherData;
            }
            else
            {
                throw new Exception("Failed content check: " + result.ToString());
            }
        }

        /// <summary>
        /// Populates from the value and then copies the result, so the check runs both at
        /// population and at export.
        /// </summary>
        public DtoCipherData GetDtoCipherData<T>(T value, string mode)
        {
            this.PopulateFromPayload(value, mode);
            return this.GetDtoCipherData();
        }

        public IntegrityCheckResult CheckAllContent()
        {

            // The timestamp is tested before the digest, so a stale and altered payload reports
            // TimestampIncorrect.
            if (!this.CheckTimestamp()) return IntegrityCheckResult.TimestampIncorrect;
            if (!this.CheckDigest()) return IntegrityCheckResult.DigestIncorrect;

            return IntegrityCheckResult.Ok;
        }

        public bool CheckDigest()
        {
            try
            {
                // Any exception from the hash check, such as one caused by an unset field, counts
                // as a mismatch.
                return this._cc.CheckSaltedSha256Hash(this.MakeStringForDigest(), this.Digest);
            }
            catch (Exception)
            {
                return false;
            }
        }
        
        /// <summary>
        /// With a window of 30 and a current time of 12:00:00, only timestamps strictly between
        /// 11:59:30 and 12:00:30 pass. Because the bounds are exclusive, a window of 0 or less
        /// rejects every timestamp.
        /// </summary>
        public bool CheckTimestamp()
        {
            try
            {
                DateTime now = this._dtp.GetUtcNow().DateTime;
                DateTime upper = now.AddSeconds(this._tsWindow);
                DateTime lower = now.AddSeconds(-this._tsWindow);
                FpDateTime x = new FpDateTime(this.Timestamp);
                return x.DateTime < upper && x.DateTime > lower;
            }
            catch (Exception)
            {
                // Parse failures of the stored timestamp, including an unset one, yield false
                // rather than an exception.
                return false;
            }
        }
        public string CipherText { get; set; }
        public string Digest { get; set; }
        public string KeyCode { get; set; }
        public string Mode { get; set; }
        public string Timestamp { get; set; }
        public bool IsError { get; set; }
        /// <summary>
        /// The fields are joined in a fixed order with "|" separators. Changing any of them after
        /// population, or reordering this join, makes CheckDigest fail.
        /// </summary>
        private string MakeStringForDigest()
        {
            return this.CipherText + "|" + this.Timestamp + "|" + FpLib.ByteToBase64(this._key) + "|" + this.KeyCode + "|" + this.Mode;
        }
    }
}
