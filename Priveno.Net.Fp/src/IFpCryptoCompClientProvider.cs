/*
 * Declares client-side cryptographic and compression operations. These cover key derivation,
 * random keys and bytes, and symmetric encryption of text and bytes. They also cover plain, salted
 * and HMAC SHA-256 hashing, compression, and RSA key creation, signing and verification. Keys are
 * passed in as byte arrays on each call rather than set on the provider. Hashes come back as
 * strings, while ciphertext, compressed data, keys and signatures come back as byte arrays.
 */
namespace Priveno.Net.Fp
{
    using System.IO;

    public interface IFpCryptoCompClientProvider
    {
        string EncryptionType();

        /// <summary>
        /// The three MakeEncryptionKey overloads derive a key from a seed string or seed bytes; the
        /// latter two also take an explicit salt.
        /// </summary>
        byte[] MakeEncryptionKey(string seedText);

        byte[] MakeEncryptionKey(string seedText, byte[] salt);

        byte[] MakeEncryptionKey(byte[] seedBytes, byte[] salt);

        byte[] MakeRandomKey();

        byte[] MakeObfuscationKey();

        byte[] MakeRandomBytes(int length);

        /// <summary>
        /// Derives a profile key from login name, password bytes and a device id; the overload
        /// without iterations leaves the iteration count to the implementation.
        /// </summary>
        byte[] MakeUserProfileKey(string loginName, byte[] password, byte[] deviceStrongId, int iterations);

        byte[] MakeUserProfileKey(string loginName, byte[] password, byte[] deviceStrongId);

        byte[] EncryptText(string plainText, byte[] key);

        byte[] EncryptBytes(byte[] plainBytes, byte[] key);

        string DecryptText(byte[] cipherBytes, byte[] key);

        byte[] DecryptBytes(byte[] cipherBytes, byte[] key);

        string Sha256Hash(string text);

        string Sha256Hash(byte[] data);

        string Sha256Hash(Stream objStream);

        string SaltedSha256Hash(string text);

        string SaltedSha256Hash(byte[] data);

        string SaltedSha256Hash(Stream stream);

        /// <summary>
        /// Each check takes a hash string as produced by the matching SaltedSha256Hash overload and
        /// returns whether the given input matches it.
        /// </summary>
        bool CheckSaltedSha256Hash(string text, string saltedSha256ToCheck);

        bool CheckSaltedSha256Hash(byte[] data, string saltedSha256ToCheck);

        bool CheckSaltedSha256Hash(Stream stream, string saltedSha256ToCheck);

        string Hmac256(byte[] key, byte[] data);

        /// <summary>
        /// Compression and decompression come in matching pairs, so CompressString output is read
        /// back with DecompressString and CompressData output with DecompressData.
        /// </summary>
        byte[] CompressString(string text);

        byte[] CompressData(byte[] data);

        byte[] CompressData(Stream stream);

        string DecompressString(byte[] data);

        byte[] DecompressData(byte[] data);

        byte[] DecompressData(Stream data);

        byte[] RsaCreateKeyPairAsBytes();

        byte[] RsaGetPublicKeyFromBytes(byte[] bytBytes);

        byte[] RsaSignData(string strStringToSign, byte[] keyPair);

        byte[] RsaSignData(byte[] dataToSign, byte[] keyPair);

        bool RsaVerifySignature(byte[] dataToVerify, byte[] publicKey, byte[] rsaSignature);

        bool RsaVerifySignature(string strStringToVerify, byte[] publicKey, byte[] rsaSignature);

        /// <summary>
        /// Signs a public key with an authority private key together with a user name and device
        /// id; RsaVerifyPublicKey takes the same user name and device id alongside the signature.
        /// </summary>
        byte[] RsaSignPublicKey(byte[] publicKeyToSign, byte[] authorityPrivateKey, string userName, string deviceId);

        bool RsaVerifyPublicKey(byte[] publicKeyToVerify, byte[] authorityPublicKey, byte[] rsaSignature, string userName, string deviceId);

        string SaltedSha256HashToLower(string toConvert);

        bool CheckSaltedSha256HashToLower(string text, string hashed);

        string Base64ToUriSafe(string base64String);
    }
}
