/*
 * Implements both provider interfaces without any cryptography. Encrypt, decrypt, compress and
 * decompress return their input or only convert between text and bytes with
 * FpCryptoCompBase.TEXT_ENCODING, so every matching pair of calls round-trips. Key, signature and
 * random-byte methods return fixed arrays. Every hash and HMAC method returns one constant string
 * whatever the input, and every check or verification returns true. The DataSet methods throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;


namespace Priveno.Net.Fp
{
    /// <summary>
    /// Sealed and stateless, so every instance behaves the same.
    /// </summary>
    public sealed class FpCryptoCompNull : FpCryptoCompBase, IFpCryptoCompProvider, IFpCryptoCompClientProvider
    {
        public FpCryptoCompNull()
        {

        }

        public override string EncryptionType()
        {
            return "none";
        }

        /// <summary>
        /// Every key-derivation overload ignores its inputs and returns eight zero bytes, so any
        /// two derived keys compare equal.
        /// </summary>
        public override byte[] MakeEncryptionKey(string seedText)
        {
            return new byte[8];
        }

        public override byte[] MakeEncryptionKey(string seedText, byte[] salt)
        {
            return new byte[8];
        }

        public override byte[] MakeEncryptionKey(byte[] seedData, byte[] salt)
        {
            return new byte[8];
        }

        public override byte[] MakeEncryptionKey(byte[] seedData, byte[] salt, int iterations)
        {
            return new byte[8];
        }

        /// <summary>
        /// Profile keys are also eight zero bytes, whatever the login, password or device id.
        /// </summary>
        public override byte[] MakeUserProfileKey(string loginName, byte[] password, byte[] deviceStrongId)
        {
            return new byte[8];
        }

        public override byte[] MakeRandomKey()
        {
            return new byte[] { 1, 1, 1, 1, 1, 1, 1, 1 };
        }

        public override byte[] MakeObfuscationKey()
        {
            return new byte[] { 2, 2, 2, 2, 2, 2, 2, 2 };
        }

        /// <summary>
        /// Returns length bytes, each 2; a zero or negative length gives an empty array because the
        /// loop never runs.
        /// </summary>
        public override byte[] MakeRandomBytes(int length)
        {
            List<byte> bytes = new List<byte>();
            for (int i = 0; i < length; i++)
                bytes.Add(2);

            return bytes.ToArray();
        }

        /// <summary>
        /// Encrypting text only encodes it, and DecryptText decodes with the same encoding, so the
        /// pair round-trips; the key is ignored.
        /// </summary>
        public override byte[] EncryptText(string plainText, byte[] key)
        {
            //Turn the string into bytes...
            return FpCryptoCompBase.TEXT_ENCODING.GetBytes(plainText);
        }

        /// <summary>
        /// The same array instance comes back, so later changes to the input show through the
        /// result.
        /// </summary>
        public override byte[] EncryptBytes(byte[] plainBytes, byte[] key)
        {
            return plainBytes;
        }

        public override string DecryptText(byte[] cipherBytes, byte[] key)
        {
            return FpCryptoCompBase.TEXT_ENCODING.GetString(cipherBytes, 0, cipherBytes.Length);
        }

        public override byte[] DecryptBytes(byte[] cipherBytes, byte[] key)
        {
            return cipherBytes;
        }

        /// <summary>
        /// FpCryptoSupport.EncryptDs and DecryptDs reach these DataSet methods, so they throw
        /// whenever this provider is assigned.
        /// </summary>
        public string EncryptDs(object dataSet, string filePath, bool compress, byte[] key)
        {
            throw new NotSupportedException();
        }

        public string EncryptDsToString(object dataSet, bool compress, byte[] key)
        {
            throw new NotSupportedException();
        }

        public string DecryptDs(object dataSet, string filePath, bool decompress, byte[] bytKey)
        {
            throw new NotSupportedException();
        }

        public string DecryptDsFromString(object dataSet, string data, bool decompress, byte[] bytKey)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the same constant whatever the key and data; the hash overloads below do the
        /// same and leave any stream unread.
        /// </summary>
        public override string Hmac256(byte[] key, byte[] data)
        {
            return "G6YdhfVNiKH1oeqOVgpfyPYHZgLCloREKxUGJ+fRVnI=";
        }

        public override string Sha256Hash(string text)
        {
            return "G6YdhfVNiKH1oeqOVgpfyPYHZgLCloREKxUGJ+fRVnI=";
        }

        public override string Sha256Hash(byte[] data)
        {
            return "G6YdhfVNiKH1oeqOVgpfyPYHZgLCloREKxUGJ+fRVnI=";
        }

        public override string Sha256Hash(System.IO.Stream objStream)
        {
            return "G6YdhfVNiKH1oeqOVgpfyPYHZgLCloREKxUGJ+fRVnI=";
        }

        public override string SaltedSha256Hash(string text)
        {
            return "G6YdhfVNiKH1oeqOVgpfyPYHZgLCloREKxUGJ+fRVnI=";
        }

        public override string SaltedSha256Hash(byte[] data)
        {
            return "G6YdhfVNiKH1oeqOVgpfyPYHZgLCloREKxUGJ+fRVnI=";
        }

        public override string SaltedSha256Hash(Stream stream)
        {
            return "G6YdhfVNiKH1oeqOVgpfyPYHZgLCloREKxUGJ+fRVnI=";
        }

        /// <summary>
        /// Every salted-hash check accepts its input.
        /// </summary>
        public override bool CheckSaltedSha256Hash(string text, string saltedSha256ToCheck)
        {
            return true;
        }

        public override bool CheckSaltedSha256Hash(byte[] data, string saltedSha256ToCheck)
        {
            return true;
        }

        public override bool CheckSaltedSha256Hash(Stream stream, string saltedSha256ToCheck)
        {
            return true;
        }

        /// <summary>
        /// Compression is only text encoding, and DecompressString decodes it back.
        /// </summary>
        public override byte[] CompressString(string text)
        {
            return FpCryptoCompBase.TEXT_ENCODING.GetBytes(text);
        }

        public override byte[] CompressData(byte[] data)
        {
            return data;
        }

        /// <summary>
        /// Copies from the stream's current position without rewinding, unlike
        /// FpCryptoCompClient256, so a stream already read to its end yields an empty array.
        /// </summary>
        public override byte[] CompressData(System.IO.Stream stream)
        {
            MemoryStream ms = new MemoryStream();
            stream.CopyTo(ms);
            return ms.ToArray();
        }

        public override string DecompressString(byte[] data)
        {
            return FpCryptoCompBase.TEXT_ENCODING.GetString(data, 0, data.Length);
        }

        public override byte[] DecompressData(byte[] data)
        {
            return data;
        }

        public override byte[] DecompressData(System.IO.Stream data)
        {
            MemoryStream ms = new MemoryStream();
            data.CopyTo(ms);
            return ms.ToArray();
        }

        /// <summary>
        /// Signing methods return eight zero bytes and verification methods return true, so any
        /// signature is accepted.
        /// </summary>
        public override byte[] RsaSignPublicKey(byte[] publicKeyToSign, byte[] authorityPrivateKey, string userName, string deviceId)
        {
            return new byte[8];
        }

        public byte[] RsaSignPublicKey(byte[] publicKeyToSign, string authorityKeyStoreType, string authorityKeyStoreName, string userName, string deviceId)
        {
            return new byte[8];
        }

        public override bool RsaVerifyPublicKey(byte[] publicKeyToVerify, byte[] authorityPublicKey, byte[] rsaSignature, string userName, string deviceId)
        {
            return true;
        }

        public override byte[] RsaSignData(string strStringToSign, byte[] keyPair)
        {
            return new byte[8];
        }

        public byte[] RsaSignData(string strStringToSign, string keyStoreName)
        {
            return new byte[8];
        }

        public override byte[] RsaSignData(byte[] dataToSign, byte[] keyPair)
        {
            return new byte[8];
        }

        public byte[] RsaSignData(byte[] dataToSign, string keyStoreName)
        {
            return new byte[8];
        }

        public override bool RsaVerifySignature(byte[] dataToVerify, byte[] publicKey, byte[] rsaSignature)
        {
            return true;
        }

        public bool RsaVerifySignature(byte[] dataToVerify, string keyStoreName, byte[] rsaSignature)
        {
            return true;
        }

        public override bool RsaVerifySignature(string strStringToVerify, byte[] publicKey, byte[] rsaSignature)
        {
            return true;
        }

        public bool RsaVerifySignature(string strStringToVerify, string keyStoreName, byte[] rsaSignature)
        {
            return true;
        }

        /// <summary>
        /// Key-pair and key-store methods return eight zero bytes or true and touch no store.
        /// </summary>
        public override byte[] RsaCreateKeyPairAsBytes()
        {
            return new byte[8];
        }

        public byte[] RsaCreateKeyPairInStore(string strStoreName)
        {
            return new byte[8];
        }

        public byte[] RsaGetPublicKeyFromStore(string strStoreName)
        {
            return new byte[8];
        }

        public override byte[] RsaGetPublicKeyFromBytes(byte[] bytBytes)
        {
            return new byte[8];
        }

        public bool RsaDeleteKeyPairInStore(string strStoreName)
        {
            return true;
        }

    }
}
