/*
 * Extends the client provider with two kinds of operation. Datasets can be encrypted and decrypted
 * to a file or a string. RSA operations can refer to keys by key store name instead of passing key
 * bytes. The store methods create, read and delete key pairs by name, so signing or verifying by
 * name depends on a pair existing under that name.
 */
namespace Priveno.Net.Fp
{
    public interface IFpCryptoCompProvider : IFpCryptoCompClientProvider
    {
        /// <summary>
        /// Datasets are passed as object, with a flag choosing whether compression accompanies
        /// encryption.
        /// </summary>
        string EncryptDs(object dataSet, string filePath, bool compress, byte[] key);

        string EncryptDsToString(object dataSet, bool compress, byte[] key);

        string DecryptDs(object dataSet, string filePath, bool decompress, byte[] bytKey);

        string DecryptDsFromString(object dataSet, string data, bool decompress, byte[] bytKey);

        byte[] RsaSignPublicKey(byte[] publicKeyToSign, string authorityKeyStoreType, string authorityKeyStoreName, string userName, string deviceId);

        byte[] RsaSignData(string strStringToSign, string keyStoreName);

        byte[] RsaSignData(byte[] dataToSign, string keyStoreName);

        bool RsaVerifySignature(byte[] dataToVerify, string keyStoreName, byte[] rsaSignature);

        bool RsaVerifySignature(string strStringToVerify, string keyStoreName, byte[] rsaSignature);

        byte[] RsaCreateKeyPairInStore(string strStoreName);

        byte[] RsaGetPublicKeyFromStore(string strStoreName);

        bool RsaDeleteKeyPairInStore(string strStoreName);
    }
}
