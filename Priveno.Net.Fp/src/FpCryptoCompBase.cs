/*
 * Turns strings into UTF-8 bytes and reads streams to their end, then hands the bytes to the
 * abstract primitive of the same name. A subclass therefore only has to supply byte-level
 * operations. Salted hashes travel as one Base64 value with the random salt in front, which is how
 * the check methods find the salt again. User profile keys fold in the lowercased login name, and
 * signed public keys fold in a user name and device id, so the same values must be given again to
 * rebuild or verify them.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Priveno.Net.Fp
{
    /// <summary>
    /// Shared base of the crypto components. The primitives (keys from bytes, AES, SHA-256 of
    /// bytes, HMAC, gzip, RSA on bytes) are left to each component; the text, stream, salted and
    /// bound forms are built on them here.
    /// </summary>
    [Serializable]
    public abstract class FpCryptoCompBase : IFpCryptoCompClientProvider
    {
        /// <summary>
        /// Every text overload converts through this encoding, so changing it changes every key,
        /// hash and signature that is derived from a string.
        /// </summary>
        public static readonly Encoding TEXT_ENCODING = Encoding.UTF8;

        /// <summary>
        /// Both the hash that makes the salt and the check that splits the stored value use this
        /// length; the two must agree.
        /// </summary>
        private const int SALT_LENGTH = 16;
        /// <summary>
        /// This count goes to the abstract MakeEncryptionKey overload whenever a caller gives no
        /// count of its own.
        /// </summary>
        private const int USER_PROFILE_KEY_ITERATIONS = 10372;
        /// <summary>
        /// The salt that MakeEncryptionKey(string) passes on, so all callers that give only seed
        /// text share it.
        /// </summary>
        private static readonly byte[] DEFAULT_SALT = TEXT_ENCODING.GetBytes("Priveno.Net.Fp.Salt");
        private const string OBFUSCATION_SEED = "Priveno.Net.Fp.Obfuscation";

        public abstract string EncryptionType();

        public abstract byte[] MakeRandomKey();

        public abstract byte[] MakeRandomBytes(int length);

        public abstract byte[] MakeEncryptionKey(byte[] seedBytes, byte[] salt);

        public abstract byte[] MakeEncryptionKey(byte[] seedBytes, byte[] salt, int iterations);

        public abstract byte[] EncryptBytes(byte[] plainBytes, byte[] key);

        public abstract byte[] DecryptBytes(byte[] cipherBytes, byte[] key);

        /// <summary>
        /// SaltedSha256Hash decodes this result with FpLib.Base64ToByte, so the salted forms need
        /// it to be Base64 text.
        /// </summary>
        public abstract string Sha256Hash(byte[] data);

        public abstract string Hmac256(byte[] key, byte[] data);

        public abstract byte[] CompressData(byte[] data);

        public abstract byte[] CompressData(Stream stream);

        public abstract byte[] DecompressData(byte[] data);

        public abstract byte[] DecompressData(Stream data);

        public abstract byte[] RsaCreateKeyPairAsBytes();

        public abstract byte[] RsaGetPublicKeyFromBytes(byte[] bytBytes);

        public abstract byte[] RsaSignData(byte[] dataToSign, byte[] keyPair);

        public abstract bool RsaVerifySignature(byte[] dataToVerify, byte[] publicKey, byte[] rsaSignature);

        public virtual byte[] MakeEncryptionKey(string seedText)
        {
            return MakeEncryptionKey(seedText, DEFAULT_SALT);
        }

        public virtual byte[] MakeEncryptionKey(string seedText, byte[] salt)
        {
            return MakeEncryptionKey(TEXT_ENCODING.GetBytes(seedText), salt);
        }

        /// <summary>
        /// One fixed key, the same on every call and machine: BIG envelopes and stored proxy
        /// passwords are read with it.
        /// </summary>
        public virtual byte[] MakeObfuscationKey()
        {
            // The result is the 32-byte SHA-256 of the seed text, computed on a new hasher each
            // call.
            using (SHA256 sha = SHA256.Create())
            {
                return sha.ComputeHash(TEXT_ENCODING.GetBytes(OBFUSCATION_SEED));
            }
        }

        public virtual byte[] MakeUserProfileKey(string loginName, byte[] password, byte[] deviceStrongId, int iterations)
        {
            // The login name is lowercased before joining, so "Ann" and "ann" with the same
            // password give the same input; the device id goes in as the salt.
            return MakeEncryptionKey(FpLib.JoinArrays(TEXT_ENCODING.GetBytes(loginName.ToLowerInvariant()), password), deviceStrongId, iterations);
        }

        public virtual byte[] MakeUserProfileKey(string loginName, byte[] password, byte[] deviceStrongId)
        {
            return MakeUserProfileKey(loginName, password, deviceStrongId, USER_PROFILE_KEY_ITERATIONS);
        }

        public virtual byte[] EncryptText(string plainText, byte[] key)
        {
            return EncryptBytes(TEXT_ENCODING.GetBytes(plainText), key);
        }

        public virtual string DecryptText(byte[] cipherBytes, byte[] key)
        {
            byte[] plainBytes = DecryptBytes(cipherBytes, key);
            // Decodes the whole decrypted array as UTF-8, with no length prefix or terminator.
            return TEXT_ENCODING.GetString(plainBytes, 0, plainBytes.Length);
        }

        public virtual string Sha256Hash(string text)
        {
            return Sha256Hash(TEXT_ENCODING.GetBytes(text));
        }

        public virtual string Sha256Hash(Stream objStream)
        {
            // Reads from the stream's current position to its end and does not rewind or dispose
            // it.
            return Sha256Hash(ReadAll(objStream));
        }

        /// <summary>
        /// Base64 of a random salt followed by the SHA-256 of salt and data.
        /// </summary>
        public virtual string SaltedSha256Hash(byte[] data)
        {
            // A new random salt is drawn on each call, so hashing the same data twice gives
            // different strings; compare with CheckSaltedSha256Hash, not with string equality.
            return SaltedSha256Hash(data, MakeRandomBytes(SALT_LENGTH));
        }

        public virtual string SaltedSha256Hash(string text)
        {
            return SaltedSha256Hash(TEXT_ENCODING.GetBytes(text));
        }

        public virtual string SaltedSha256Hash(Stream stream)
        {
            return SaltedSha256Hash(ReadAll(stream));
        }

        public virtual bool CheckSaltedSha256Hash(byte[] data, string saltedSha256ToCheck)
        {
            byte[] saltedHash = FpLib.Base64ToByte(saltedSha256ToCheck);
            // A value of 16 bytes or fewer holds a salt and no hash at all, so it cannot match.
            if (saltedHash.Length <= SALT_LENGTH) return false;
            // Reuses the stored salt to rebuild the whole Base64 string and compares the strings
            // ordinally. With a 32-byte hash the stored value is 16 + 32 = 48 bytes, which is 64
            // Base64 characters.
            return SaltedSha256Hash(data, FpLib.SplitToFirstArray(saltedHash, SALT_LENGTH)) == saltedSha256ToCheck;
        }

        public virtual bool CheckSaltedSha256Hash(string text, string saltedSha256ToCheck)
        {
            return CheckSaltedSha256Hash(TEXT_ENCODING.GetBytes(text), saltedSha256ToCheck);
        }

        public virtual bool CheckSaltedSha256Hash(Stream stream, string saltedSha256ToCheck)
        {
            return CheckSaltedSha256Hash(ReadAll(stream), saltedSha256ToCheck);
        }

        public virtual string SaltedSha256HashToLower(string toConvert)
        {
            // Values hashed here must be checked with CheckSaltedSha256HashToLower, which
            // lowercases in the same way.
            return SaltedSha256Hash(toConvert.ToLowerInvariant());
        }

        public virtual bool CheckSaltedSha256HashToLower(string text, string hashed)
        {
            return CheckSaltedSha256Hash(text.ToLowerInvariant(), hashed);
        }

        public virtual byte[] CompressString(string text)
        {
            return CompressData(TEXT_ENCODING.GetBytes(text));
        }

        public virtual string DecompressString(byte[] data)
        {
            byte[] plainBytes = DecompressData(data);
            return TEXT_ENCODING.GetString(plainBytes, 0, plainBytes.Length);
        }

        public virtual byte[] RsaSignData(string strStringToSign, byte[] keyPair)
        {
            return RsaSignData(TEXT_ENCODING.GetBytes(strStringToSign), keyPair);
        }

        public virtual bool RsaVerifySignature(string strStringToVerify, byte[] publicKey, byte[] rsaSignature)
        {
            return RsaVerifySignature(TEXT_ENCODING.GetBytes(strStringToVerify), publicKey, rsaSignature);
        }

        public virtual byte[] RsaSignPublicKey(byte[] publicKeyToSign, byte[] authorityPrivateKey, string userName, string deviceId)
        {
            // The signature covers the key bytes followed by the UTF-8 of user and device. For
            // user "ann" and device "d1" that is the key bytes and then "ann|d1", so verifying
            // needs the same user and device text.
            return RsaSignData(FpLib.JoinArrays(publicKeyToSign, GetBoundDetailsArray(userName, deviceId)), authorityPrivateKey);
        }

        public virtual bool RsaVerifyPublicKey(byte[] publicKeyToVerify, byte[] authorityPublicKey, byte[] rsaSignature, string userName, string deviceId)
        {
            return RsaVerifySignature(FpLib.JoinArrays(publicKeyToVerify, GetBoundDetailsArray(userName, deviceId)), authorityPublicKey, rsaSignature);
        }

        public virtual string Base64ToUriSafe(string base64String)
        {
            // The output is no longer standard Base64: "ab+/==" becomes "ab-_". Nothing here
            // converts it back.
            return base64String.TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        /// <summary>
        /// The user name and device id that a public key's signature is bound to.
        /// </summary>
        protected byte[] GetBoundDetailsArray(string userName, string deviceId)
        {
            // Signing and verifying both build the bound bytes here, so any change must keep the
            // two sides identical.
            return TEXT_ENCODING.GetBytes(userName + "|" + deviceId);
        }

        private string SaltedSha256Hash(byte[] data, byte[] salt)
        {
            // Hashes salt followed by data, decodes that Base64 hash to bytes, puts the salt in
            // front and encodes the result as Base64. The check methods rely on the salt coming
            // first.
            return FpLib.ByteToBase64(FpLib.JoinArrays(salt, FpLib.Base64ToByte(Sha256Hash(FpLib.JoinArrays(salt, data)))));
        }

        private static byte[] ReadAll(Stream stream)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // The whole remaining stream is held in memory before any hashing or compressing
                // starts.
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }
}
