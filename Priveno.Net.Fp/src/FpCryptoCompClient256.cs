/*
 * Implements the client crypto provider with AES-256 in CBC mode, PKCS7 padding, PBKDF2 key
 * derivation, SHA-256 hashing, a hand-built HMAC-SHA256, GZip compression and 2048-bit RSA keys
 * held as CSP blobs. EncryptBytes and DecryptBytes share one layout: a fresh 16-byte IV followed
 * by the ciphertext, so only the 32-byte key has to be kept separately. Keys can come from
 * MakeRandomKey or MakeEncryptionKey, and both ends of a round trip must pass the same 32 bytes.
 * RSA methods exchange keys as byte blobs and turn them into providers through the two private
 * loaders. Signing needs a blob that holds the private part, while verification works from either
 * kind.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;

namespace Priveno.Net.Fp
{
    /// <summary>
    /// Concrete AES-256 provider whose algorithm choices all come from the protected readonly
    /// fields below, so subclasses can read them but cannot reassign them.
    /// </summary>
    [Serializable]
    public class FpCryptoCompClient256 : FpCryptoCompBase, IFpCryptoCompClientProvider
    {
        /// <summary>
        /// _keySize / 8 gives the 32-byte key length that EncryptBytes and DecryptBytes demand,
        /// matching _keyBytesCount, and _blockSizeBytes is the IV length prefixed to every
        /// ciphertext.
        /// </summary>
        protected readonly string _encryptionType = "AES 256";
        protected readonly int _keySize = 256;
        protected readonly int _blockSizeBytes = 16;
        protected readonly int _blockSizeBits = 128;
        protected readonly int _keyBytesCount = 32;
        /// <summary>
        /// Modulus size in bits, used only when generating a new pair; imported blobs keep whatever
        /// size they were made with.
        /// </summary>
        protected readonly int _rsaKeyLength = 2048;

        /// <summary>
        /// Resolved by name through CryptoConfig to the digest used for both RSA signing and
        /// verification.
        /// </summary>
        protected readonly string _hashName = "SHA256";

        public FpCryptoCompClient256()
        {

        }
        /// <summary>
        /// Both EncryptBytes and DecryptBytes build their engine here, so block size, key size, CBC
        /// chaining and PKCS7 padding always agree between the two. Any exception during setup is
        /// swallowed and null is returned.
        /// </summary>
        protected SymmetricAlgorithm NewEncryptor()
        {
            try
            {
                SymmetricAlgorithm objSymm;
                objSymm = new AesManaged();
                objSymm.BlockSize = _blockSizeBits;
                objSymm.KeySize = _keySize;
                objSymm.Mode = CipherMode.CBC;
                objSymm.Padding = PaddingMode.PKCS7;
                return objSymm;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public override string EncryptionType()
        {
            return _encryptionType;
        }

        /// <summary>
        /// Produces 32 random bytes, the exact length EncryptBytes accepts as a key.
        /// </summary>
        public override byte[] MakeRandomKey()
        {
            return MakeRandomBytes(_keyBytesCount);
        }

        /// <summary>
        /// Fills a new array from the OS cryptographic generator. A length of 0 gives an empty
        /// array, and a negative length throws when the array is allocated.
        /// </summary>
        public override byte[] MakeRandomBytes(int length)
        {
            RNGCryptoServiceProvider randomGenerator;
            byte[] bytValue;

            randomGenerator = new RNGCryptoServiceProvider();
            bytValue = new byte[length];
            randomGenerator.GetBytes(bytValue);

            return bytValue;
        }

        /// <summary>
        /// PBKDF2 via Rfc2898DeriveBytes (HMAC-SHA1 by default) stretches seedBytes with salt into
        /// 32 bytes, so identical seed, salt and count always reproduce the same key. A salt
        /// shorter than 8 bytes or a non-positive count makes the constructor throw.
        /// </summary>
        public override byte[] MakeEncryptionKey(byte[] seedBytes, byte[] salt, int iterations)
        {
            return new Rfc2898DeriveBytes(seedBytes, salt, iterations).GetBytes(_keyBytesCount);
        }

        /// <summary>
        /// Same derivation with the count fixed at 10372, so its keys match the three-argument
        /// overload only when that overload is also given 10372.
        /// </summary>
        public override byte[] MakeEncryptionKey(byte[] seedBytes, byte[] salt)
        {
            return new Rfc2898DeriveBytes(seedBytes, salt, 10372).GetBytes(_keyBytesCount);
        }

        /// <summary>
        /// The result is the IV followed by the ciphertext. Example: a 20-byte plaintext pads to 32
        /// bytes, giving 16 + 32 = 48; a 32-byte plaintext gains a whole padding block, giving 16 +
        /// 48 = 64; an empty one still gives 16 + 16 = 32.
        /// </summary>
        public override byte[] EncryptBytes(byte[] plainBytes, byte[] key)
        {
            // Only a 32-byte key passes (256 / 8); any other length throws, and a null key fails
            // on .Length before this check.
            if (key.Length == (_keySize / 8))
            {
                SymmetricAlgorithm objSymm;
                byte[] bytCipherIv;
                byte[] bytEncryptedData;
                ICryptoTransform objEncryptor;
                MemoryStream msEncrypted;
                CryptoStream csEncrypted;

                //Initialise the encryption engine..
                objSymm = NewEncryptor();
                objSymm.Key = key;
                // A new random IV on each call makes two encryptions of the same plaintext differ.
                // The IV is carried in the output so DecryptBytes can recover it.
                bytCipherIv = MakeRandomBytes(_blockSizeBytes);
                objSymm.IV = bytCipherIv;

                //Fetch the encryption key and pass it the the stream cipher..
                objEncryptor = objSymm.CreateEncryptor(objSymm.Key, objSymm.IV);
                msEncrypted = new MemoryStream();
                msEncrypted.Capacity = 2500;  //set the initial capacity (will grow if need be)..
                csEncrypted = new CryptoStream(msEncrypted, objEncryptor, CryptoStreamMode.Write);

                //Encrypt it..we're streaming so it's written to the underlying memory stream..
                csEncrypted.Write(plainBytes, 0, plainBytes.Length);
                // Writes the PKCS7 padding and the last block; reading the memory stream before
                // this would leave out the final block.
                csEncrypted.FlushFinalBlock();
                bytEncryptedData = msEncrypted.ToArray();

                //Close the crypto objects..
                csEncrypted.Close();
                msEncrypted.Close();
                // Clear runs only after the ciphertext has been copied out of the stream.
                objSymm.Clear();

                // DecryptBytes splits the data again at this same 16-byte boundary.
                return FpLib.JoinArrays(bytCipherIv, bytEncryptedData);
            }
            else
            {
                throw new InvalidOperationException("Key is missing or wrong length");
            }
        }

        /// <summary>
        /// Reverses EncryptBytes: the first block-size bytes become the IV and the rest is
        /// decrypted with the 32-byte key. A wrong key or damaged data can show up as a
        /// CryptographicException from FlushFinalBlock when the padding fails to check.
        /// </summary>
        public override byte[] DecryptBytes(byte[] cipherBytes, byte[] key)
        {
            //Ensure we've got a key..
            if (key.Length == (_keySize / 8))
            {
                SymmetricAlgorithm objSymm;
                MemoryStream msResult;
                int intBlockSizeBytes;
                byte[] bytCipherIv;
                byte[] bytEncryptedData = null;

                //Creates the default implementation, which is AesManaged....
                objSymm = NewEncryptor();
                msResult = new MemoryStream();
                // BlockSize is in bits, so 128 / 8 = 16, the IV length EncryptBytes prepended.
                intBlockSizeBytes = objSymm.BlockSize / 8;

                bytCipherIv = FpLib.SplitToFirstArray(cipherBytes, intBlockSizeBytes);
                bytEncryptedData = FpLib.SplitToSecondArray(cipherBytes, intBlockSizeBytes);

                // This check comes after the split, so even empty input goes through both FpLib
                // split calls first; once past them, an empty array returns null instead of
                // plaintext.
                if (cipherBytes.Length > 0)
                {
                    MemoryStream msStreamFrom;
                    CryptoStream csStreamTo;

                    msStreamFrom = new MemoryStream(bytEncryptedData);
                    // In write mode the ciphertext is pushed into the decryptor, which writes the
                    // plaintext into msResult.
                    csStreamTo = new CryptoStream(msResult, objSymm.CreateDecryptor(key, bytCipherIv), CryptoStreamMode.Write);

                    csStreamTo.Write(bytEncryptedData, 0, bytEncryptedData.Length);
                    csStreamTo.FlushFinalBlock();
                    // The variable is reused to hold the plaintext that is returned.
                    bytEncryptedData = msResult.ToArray();

                    csStreamTo.Close();
                    msResult.Close();
                    msStreamFrom.Close();
                }
                else
                {
                    bytEncryptedData = null;
                }

                return bytEncryptedData;
            }
            else
            {
                throw new InvalidOperationException("Key is missing or wrong length");
            }
        }

        /// <summary>
        /// Hashes the whole array in one call and encodes the 32-byte digest with
        /// FpLib.ByteToBase64.
        /// </summary>
        public override string Sha256Hash(byte[] data)
        {
            SHA256Managed objSha256 = new SHA256Managed();

            byte[] bytHash = objSha256.ComputeHash(data);
            return FpLib.ByteToBase64(bytHash);
        }

        /// <summary>
        /// Builds HMAC-SHA256 by hand. The key is brought to one 64-byte SHA-256 block and XORed
        /// with the outer and inner pads, and the result is SHA256(K1 || SHA256(K2 || data)) in
        /// Base64. Example: a 10-byte key and 5 bytes of data give a 69-byte inner input and a 64 +
        /// 32 = 96-byte outer input.
        /// </summary>
        public override string Hmac256(byte[] key, byte[] data)
        {
            int blockSize = 64;

            SHA256Managed objSha256 = new SHA256Managed();

            byte[] K0 = new byte[blockSize];

            for (int i = 0; i <= blockSize - 1; i++)
                K0[i] = 0;

            // A key over 64 bytes is replaced by its 32-byte digest, leaving the last 32 bytes of
            // K0 zero; the next branch copies a shorter key and leaves the rest zero. The two
            // tests are complementary, so exactly one branch runs.
            if (key.Length > blockSize)
            {
                byte[] hashedKey = objSha256.ComputeHash(key);
                for (int i = 0; i <= hashedKey.Length - 1; i++)
                    K0[i] = hashedKey[i];
            }

            if (key.Length <= blockSize)
            {
                for (int i = 0; i <= key.Length - 1; i++)
                    K0[i] = key[i];
            }

            byte[] K1 = new byte[blockSize];
            byte[] K2 = new byte[blockSize];
            byte[] innerInput;
            byte[] innerHash;
            int totalL;
            byte[] hashMixed;
            int totalBt;
            byte opad;
            byte ipad;
            // 0x5C and 0x36, the HMAC outer and inner pad bytes.
            opad = System.Convert.ToByte(92);
            ipad = System.Convert.ToByte(54);

            // K1 gets the outer pad and K2 the inner pad.
            for (int i = 0; i <= blockSize - 1; i++)
            {
                K1[i] = (byte)(opad ^ K0[i]);
                K2[i] = (byte)(ipad ^ K0[i]);
            }

            //KEY2 + data
            totalL = K2.Length + data.Length;
            innerInput = new byte[totalL];
            for (int i = 0; i <= K2.Length - 1; i++)
            {
                innerInput[i] = K2[i];
            }

            for (int i = K2.Length; i <= totalL - 1; i++)
            {
                innerInput[i] = data[i - K2.Length];
            }

            // Inner hash over K2 followed by the message.
            innerHash = objSha256.ComputeHash(innerInput);
            totalBt = K1.Length + innerHash.Length;
            byte[] outerInput;
            outerInput = new byte[totalBt];
            for (int i = 0; i <= K1.Length - 1; i++)
            {
                outerInput[i] = K1[i];
            }

            for (int i = K1.Length; i <= totalBt - 1; i++)
            {
                outerInput[i] = innerHash[i - K1.Length];
            }


            // Outer hash over K1 followed by the 32-byte inner digest; this is the MAC.
            hashMixed = objSha256.ComputeHash(outerInput);
            return System.Convert.ToBase64String(hashMixed);
        }

        /// <summary>
        /// GZip-compresses the whole array in memory.
        /// </summary>
        public override byte[] CompressData(byte[] data)
        {

            MemoryStream outStream = new MemoryStream();
            GZipStream inStream = new GZipStream(outStream, CompressionMode.Compress);
            inStream.Write(data, 0, data.Length);
            // must close stream before calling toarray
            inStream.Close();
            // Closing the GZipStream also closed outStream, but MemoryStream.ToArray still works
            // on a closed stream, so the finished bytes can be read here.
            byte[] buffer = outStream.ToArray();

            outStream.Close();
            inStream.Dispose();
            outStream.Dispose();

            return buffer;
        }

        /// <summary>
        /// Rewinds to position 0 whatever the caller left, so the stream must be seekable; the full
        /// contents are buffered and then passed to the array overload.
        /// </summary>
        public override byte[] CompressData(Stream stream)
        {

            MemoryStream ms = new MemoryStream();
            stream.Position = 0;
            stream.CopyTo(ms);
            byte[] buffer = ms.ToArray();

            return CompressData(buffer);

        }

        /// <summary>
        /// Inflates GZip data in 4096-byte chunks until Read returns 0 at the end of the compressed
        /// stream; input that is not GZip raises InvalidDataException during a read.
        /// </summary>
        public override byte[] DecompressData(byte[] data)
        {

            using (GZipStream inStream = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            {
                byte[] buffer = new byte[4096];

                using (MemoryStream outStream = new MemoryStream())

                {
                    int read;
                    do
                    {
                        read = Convert.ToInt32(inStream.Read(buffer, 0, 4096));
                        if (read > 0)
                        {
                            outStream.Write(buffer, 0, read);
                        }
                    } while (read > 0);

                    return outStream.ToArray();
                }
            }

        }

        /// <summary>
        /// Rewinds to 0 like the compression overload, so a non-seekable stream fails here.
        /// </summary>
        public override byte[] DecompressData(Stream stream)
        {
            MemoryStream ms = new MemoryStream();
            stream.Position = 0;
            stream.CopyTo(ms);
            byte[] buffer = ms.ToArray();

            return DecompressData(buffer);
        }

        /// <summary>
        /// Generates a new 2048-bit pair and exports it with its private parameters. RsaSignData
        /// takes this blob, and RsaGetPublicKeyFromBytes strips it to the shareable half.
        /// </summary>
        public override byte[] RsaCreateKeyPairAsBytes()
        {
            return new RSACryptoServiceProvider(_rsaKeyLength).ExportCspBlob(true);
        }

        /// <summary>
        /// Always gives back a public-only blob: the input itself if it already lacks private
        /// values, otherwise a re-export without them.
        /// </summary>
        public override byte[] RsaGetPublicKeyFromBytes(byte[] bytBytes)
        {
            RSACryptoServiceProvider RsaProvider;

            RsaProvider = new RSACryptoServiceProvider();
            RsaProvider.ImportCspBlob(bytBytes);
            if (RsaProvider.PublicOnly)
            {
                //It's already got public key only..
                return bytBytes;
            }
            else
            {
                //It's got public and private key...
                return RsaProvider.ExportCspBlob(false);
            }
        }

        /// <summary>
        /// Signs a SHA-256 digest of the data with the private part of keyPair; returns null if the
        /// hash name does not resolve through CryptoConfig.
        /// </summary>
        public override byte[] RsaSignData(byte[] dataToSign, byte[] keyPair)
        {
            RSACryptoServiceProvider objRsa;
            HashAlgorithm objHash;

            objRsa = RsaLoadKeyPairFromBytes(keyPair);
            objHash = CryptoConfig.CreateFromName(_hashName) as HashAlgorithm;
            if (objHash == null)
            {
                return null;
            }
            else
            {
                return objRsa.SignData(dataToSign, objHash);
            }
        }

        /// <summary>
        /// publicKey may be a public-only blob or a full pair, because the loader strips private
        /// values. An unresolved hash name returns false rather than throwing.
        /// </summary>
        public override bool RsaVerifySignature(byte[] dataToVerify, byte[] publicKey, byte[] rsaSignature)
        {
            RSACryptoServiceProvider objRsa;
            HashAlgorithm objHash;
            bool verify;

            objRsa = RsaLoadPublicKeyFromBytes(publicKey);
            objHash = CryptoConfig.CreateFromName(_hashName) as HashAlgorithm;
            if (objHash == null)
            {
                return false;
            }
            else
            {
                verify = objRsa.VerifyData(dataToVerify, objHash, rsaSignature);
                return verify;
            }
        }

        /// <summary>
        /// The returned provider always holds only public parameters; a full pair is exported
        /// without private values and imported into a fresh provider.
        /// </summary>
        private RSACryptoServiceProvider RsaLoadPublicKeyFromBytes(byte[] keyBytes)
        {
            RSACryptoServiceProvider objRsa;
            byte[] bytKey;

            //Sometimes we can only import public key from an existing keyPair...
            objRsa = new RSACryptoServiceProvider();
            objRsa.ImportCspBlob(keyBytes);
            if (objRsa.PublicOnly)
            {
                //Wow...the byte array represents public key only...
                return (objRsa);
            }
            else
            {
                //Let's retrieve the public key...then re-import it...so then the RSACryptoServiceProvider object is public key only
                //and can be cast to xml string if needed...
                bytKey = objRsa.ExportCspBlob(false);

                objRsa = new RSACryptoServiceProvider();
                objRsa.ImportCspBlob(bytKey);
                return objRsa;
            }
        }

        /// <summary>
        /// The blob is imported unchanged, so signing with the result fails if the blob holds only
        /// the public part.
        /// </summary>
        private RSACryptoServiceProvider RsaLoadKeyPairFromBytes(byte[] keyPairBytes)
        {
            //However for Signing, this will need to contain Private key...
            RSACryptoServiceProvider objRsa;

            //Loads the entire KeyPair (public and private) from a byte array...
            objRsa = new RSACryptoServiceProvider();
            objRsa.ImportCspBlob(keyPairBytes);

            //This returned RSA provider may or may not have private values...
            return objRsa;
        }
    }
}
