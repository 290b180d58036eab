/*
 * Encrypts and decrypts DataSets as XML with their schema, optionally gzip-compressed, either to a
 * file or to a Base64 string, and signs and verifies data with RSA keys held in named CSP key
 * containers. Each DataSet method takes its IV from the first 16 bytes of the key and gets its
 * cipher from NewEncryptor. On write, data flows from XML through gzip to the cipher and then to
 * the file or memory; reading runs the same chain in reverse. A payload must be read back with the
 * same key and the same compress flag used to write it. The RSA methods open containers by name
 * and hash with the algorithm named by _hashName; signing uses the full key pair, while
 * verification uses only the public half.
 */
using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace Priveno.Net.Fp
{
    public class FpCryptoComp256 : FpCryptoCompClient256, IFpCryptoCompProvider, IFpCryptoCompClientProvider
    {
        #region DATASET CRYPTO FUNCTIONS

        public string EncryptDs(object dataSet, string filePath, bool compress, byte[] key)
        {
            // The key must hold at least 16 bytes or Array.Copy throws. A given key always yields
            // the same IV, which is how the decrypt methods rebuild it without it being stored.
            var iv = new byte[16];
            Array.Copy(key, iv, 16);
            var dsDt = dataSet as DataSet;
            // Null or any non-DataSet object is rejected here, before the output file is created.
            if (dsDt == null) { throw new ArgumentException("Object must be a DataSet"); }

            using (var cryptoProvider = NewEncryptor())
            {
                // FileMode.Create truncates an existing file, and FileShare.None keeps other
                // handles out until the streams close.
                using (var writeStream = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                {
                    using (var cryptoStream = new CryptoStream(writeStream, cryptoProvider.CreateEncryptor(key, iv), CryptoStreamMode.Write))
                    {
                        // Gzip sits above the cipher, so compressed bytes are what get encrypted.
                        // Disposing the GZipStream also closes cryptoStream, which writes the
                        // final padded block, so this branch needs no FlushFinalBlock.
                        if (compress)
                            using (var compressor = new GZipStream(cryptoStream, CompressionMode.Compress))
                            {
                                dsDt.WriteXml(compressor, XmlWriteMode.WriteSchema);
                                compressor.Flush();
                            }
                        else
                        {
                            // Without gzip, FlushFinalBlock must be called explicitly to write the
                            // padded last cipher block.
                            dsDt.WriteXml(cryptoStream, XmlWriteMode.WriteSchema);
                            cryptoStream.FlushFinalBlock();
                        }
                        // The using blocks still dispose on return, so the file is complete once
                        // "OK" is returned; any failure surfaces as an exception rather than as a
                        // different string.
                        return "OK";
                    }
                }
            }
        }

        public string EncryptDsToString(object dataSet, bool compress, byte[] key)
        {
            var iv = new byte[16];
            Array.Copy(key, iv, 16);
            var dsDt = dataSet as DataSet;
            if (dsDt == null) { throw new ArgumentException("Object must be a DataSet"); }
            using (var cryptoProvider = NewEncryptor())
            {
                using (var writeStream = new MemoryStream())
                {
                    using (var cryptoStream = new CryptoStream(writeStream, cryptoProvider.CreateEncryptor(key, iv), CryptoStreamMode.Write))
                    {
                        if (compress)
                            using (var gZipCompressor = new GZipStream(cryptoStream, CompressionMode.Compress))
                            {
                                dsDt.WriteXml(gZipCompressor, XmlWriteMode.WriteSchema);
                                gZipCompressor.Flush();
                            }
                        else
                        {
                            dsDt.WriteXml(cryptoStream, XmlWriteMode.WriteSchema);
                            cryptoStream.FlushFinalBlock();
                        }
                    }
                    // ToArray is called only after the cryptoStream block ends, because the final
                    // cipher block is written when that stream is disposed. MemoryStream.ToArray
                    // still works after the stream has been closed.
                    return FpLib.ByteToBase64(writeStream.ToArray());
                }
            }
        }

        /// <summary>
        /// Fills the caller's DataSet. ReadXml with ReadSchema loads the schema from the stream
        /// into that DataSet and adds to whatever it already holds.
        /// </summary>
        public string DecryptDs(object dataSet, string filePath, bool decompress, byte[] key)
        {
            var iv = new byte[16];
            Array.Copy(key, iv, 16);

            var dsDt = dataSet as DataSet;
            if (dsDt == null) { throw new ArgumentException("Object must be a DataSet"); }
            using (var cryptoProvider = NewEncryptor())
            {
                // FileMode.Open throws if the file does not exist.
                using (FileStream readStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    using (CryptoStream cryptoStream = new CryptoStream(readStream, cryptoProvider.CreateDecryptor(key, iv), CryptoStreamMode.Read))
                    {
                        // The flag must match the one used at encryption; a mismatch shows up as a
                        // gzip or XML parse exception, not as a return value.
                        if (decompress)
                            using (GZipStream decompressor = new GZipStream(cryptoStream, CompressionMode.Decompress))
                            {
                                dsDt.ReadXml(decompressor, XmlReadMode.ReadSchema);
                            }
                        else
                            dsDt.ReadXml(cryptoStream, XmlReadMode.ReadSchema);
                        return "OK";
                    }
                }
            }
        }

        public string DecryptDsFromString(object dataSet, string data, bool decompress, byte[] key)
        {
            var iv = new byte[16];
            Array.Copy(key, iv, 16);
            var dsDt = dataSet as DataSet;
            if (dsDt == null) { throw new ArgumentException("Object must be a DataSet"); }
            using (var cryptoProvider = NewEncryptor())
            {
                // The string is expected to be the Base64 text produced by EncryptDsToString.
                using (var readStream = new MemoryStream(FpLib.Base64ToByte(data)))
                {
                    using (var cryptoStream = new CryptoStream(readStream, cryptoProvider.CreateDecryptor(key, iv), CryptoStreamMode.Read))
                    {
                        if (decompress)
                            using (var decompressor = new GZipStream(cryptoStream, CompressionMode.Decompress))
                            {
                                dsDt.ReadXml(decompressor, XmlReadMode.ReadSchema);
                            }
                        else
                            dsDt.ReadXml(cryptoStream, XmlReadMode.ReadSchema);
                        return "OK";
                    }
                }
            }
        }

        #endregion 

        #region RSA CRYPTO FUNCTIONS

        /// <summary>
        /// Sign a byte array of public key, username and device id to be used by client to request device authentication
        /// </summary>
        /// <param name="publicKeyToSign">Client public key</param>
        /// <param name="authorityKeyStoreType">The authority key type: only KeyPair produces a signature</param>
        /// <param name="authorityKeyStoreName">Store where authority key is stored</param>
        /// <param name="userName">The username of the user to authenticate the device under</param>
        /// <param name="deviceId">The device id of the device</param>
        /// <returns>Byte array of the public key signature and username and device id bound to it</returns>
        public byte[] RsaSignPublicKey(byte[] publicKeyToSign, string authorityKeyStoreType, string authorityKeyStoreName, string userName, string deviceId)
        {
            var boundDeviceAccount = GetBoundDetailsArray(userName, deviceId);
            // The signed message is the public key bytes followed by the user and device bytes, so
            // a verifier must rebuild exactly this concatenation.
            var authorityKey = FpLib.JoinArrays(publicKeyToSign, boundDeviceAccount);

            RSACryptoServiceProvider rsaCryptor;

            // The comparison ignores case through ToUpper, so "keypair" also matches; any other
            // type leaves rsaCryptor null, and the method returns null.
            if (authorityKeyStoreType.ToUpper() == "KEYPAIR")
            {
                rsaCryptor = RsaLoadKeyPairFromStore(authorityKeyStoreName);
            }
            else
                rsaCryptor = null;
            if (rsaCryptor != null)
            {
                // If _hashName does not resolve to a HashAlgorithm, no signature is made and null
                // is returned.
                var hashObj = System.Security.Cryptography.CryptoConfig.CreateFromName(_hashName) as System.Security.Cryptography.HashAlgorithm;
                if (hashObj != null)
                    return rsaCryptor.SignData(authorityKey, hashObj);
            }
            return null;
        }

        /// <summary>
        /// Unlike RsaSignPublicKey, this overload signs the raw bytes with no store-type check.
        /// </summary>
        public byte[] RsaSignData(byte[] dataToSign, string keyStoreName)
        {
            var rsaCryptor = RsaLoadKeyPairFromStore(keyStoreName);
            var hashObj = System.Security.Cryptography.CryptoConfig.CreateFromName(_hashName) as System.Security.Cryptography.HashAlgorithm;
            if (hashObj != null)
                return rsaCryptor.SignData(dataToSign, hashObj);
            return null;
        }

        public bool RsaVerifySignature(byte[] dataToVerify, string keyStoreName, byte[] rsaSignature)
        {
            var rsaCryptor = RsaLoadPublicKeyFromStore(keyStoreName);
            var hashObj = System.Security.Cryptography.CryptoConfig.CreateFromName(_hashName) as System.Security.Cryptography.HashAlgorithm;
            // An unresolved hash name yields false here, where the signing methods return null.
            if (hashObj == null) return false;

            return rsaCryptor.VerifyData(dataToVerify, hashObj, rsaSignature);
        }

        public byte[] RsaSignData(string strStringToSign, string keyStoreName)
        {
            var rsaCryptor = RsaLoadKeyPairFromStore(keyStoreName);
            // Text is turned into bytes with TEXT_ENCODING; the string verify overload uses the
            // same field, so a signature and its check see identical bytes.
            var data = TEXT_ENCODING.GetBytes(strStringToSign);
            var hashObj = System.Security.Cryptography.CryptoConfig.CreateFromName(_hashName) as System.Security.Cryptography.HashAlgorithm;
            if (hashObj != null)
                return rsaCryptor.SignData(data, hashObj);
            return null;
        }

        public bool RsaVerifySignature(string strStringToVerify, string keyStoreName, byte[] rsaSignature)
        {
            var rsaCryptor = RsaLoadPublicKeyFromStore(keyStoreName);
            var data = TEXT_ENCODING.GetBytes(strStringToVerify);
            var hashObj = System.Security.Cryptography.CryptoConfig.CreateFromName(_hashName) as System.Security.Cryptography.HashAlgorithm;
            if (hashObj == null) return false;

            return rsaCryptor.VerifyData(data, hashObj, rsaSignature);
        }

        public byte[] RsaCreateKeyPairInStore(string strStoreName)
        {
            // Creation happens as a side effect: opening the container generates a key pair when
            // none exists, and the public part is returned.
            return RsaGetPublicKeyFromStore(strStoreName);
        }

        public byte[] RsaGetPublicKeyFromStore(string strStoreName)
        {
            var cp = new CspParameters();
            cp.KeyContainerName = strStoreName;
            // An empty container gets a new key of _rsaKeyLength bits; a key already in the
            // container is loaded as it is.
            var rsa = new RSACryptoServiceProvider(_rsaKeyLength, cp);
            rsa.PersistKeyInCsp = true;
            // Passing false exports only the public parameters, never the private key.
            return rsa.ExportCspBlob(false);
        }

        /// <summary>
        /// Deletes Keypair
        /// </summary>
        public bool RsaDeleteKeyPairInStore(string strStoreName)
        {
            var rsa = new RSACryptoServiceProvider(new CspParameters { KeyContainerName = strStoreName });
            rsa.PersistKeyInCsp = false;
            // With PersistKeyInCsp set to false, Clear removes the key container. The method
            // returns true without checking whether a key was there.
            rsa.Clear();
            return true;
        }


        /// <summary>
        /// Load an RSA public/private key pair from a permanent store in the local machine
        /// </summary>
        /// <param name="storeName">Name of the RSA key store</param>
        /// <returns>Asymmetric key object loaded from store</returns>
        private RSACryptoServiceProvider RsaLoadKeyPairFromStore(string storeName)
        {
            // No key length is given, so a container name that does not exist yet gets a new key
            // of the provider's default size.
            var rsaSigner = new RSACryptoServiceProvider(new CspParameters { KeyContainerName = storeName });
            rsaSigner.PersistKeyInCsp = true;
            return rsaSigner;
        }

        private RSACryptoServiceProvider RsaLoadPublicKeyFromStore(string storeName)
        {
            var rsaSigner = new RSACryptoServiceProvider(new CspParameters { KeyContainerName = storeName });
            if (rsaSigner.PublicOnly)
                return rsaSigner;
            var key = rsaSigner.ExportCspBlob(false);
            // The public blob is copied into a provider with no container, so verification runs on
            // the public half only and leaves the named container untouched.
            rsaSigner = new RSACryptoServiceProvider();
            rsaSigner.ImportCspBlob(key);
            return rsaSigner;
        }
        #endregion
    }
}
