/*
 * Holds a user's client-side profile and uses it to encrypt, decrypt, sign and verify data through
 * an injected crypto component. The profile covers identity, validity window, addresses, symmetric
 * keys, the HMAC key and an RSA key pair. DataMember setters work only while IsDeserializing is
 * true, so values arrive by deserialization. PostDeserializeInitialize must then supply the time
 * provider, crypto component, password and device id before validity checks, key additions or
 * crypto calls. Symmetric keys are stored by version: the highest version encrypts by default, and
 * older versions can be chosen for decryption. ClearAll, also run by Dispose, zeroes the secrets
 * and resets the state.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Priveno.Net.Fp;

namespace Priveno.Net.Fp
{

    [DataContract]
    [KnownType(typeof(FpProperty))]
    [KnownType(typeof(List<IFpProperty>))]
    [KnownType(typeof(FpDateTime))]
    public sealed class FpUserClient : FpBase, IFpUser, IDisposable
    {
        #region Deserialize Managed Only Fields
        /// <summary>
        /// Supplies the four runtime values that deserialization does not fill. Each field is
        /// accepted only while it is still null, and the checks run in order. A repeat call
        /// therefore throws on the first field that is already set, after assigning any still-null
        /// fields checked before it. Passing null for an argument leaves that field open for a
        /// later call. After ClearAll all four fields are null again, so the method can run anew.
        /// </summary>
        public void PostDeserializeInitialize(IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoComp, byte[] password, byte[] deviceStrongId)
        {
            if (_dateTimeProvider == null)
            {
                _dateTimeProvider = dateTimeProvider;
            }
            else
            {
                throw new InvalidOperationException("Cannot call more than once");
            }

            if (_cryptoComp == null)
            {
                _cryptoComp = cryptoComp;
            }
            else
            {
                throw new InvalidOperationException("Cannot call more than once");
            }

            if (_password == null)
            {
                _password = password;
            }
            else
            {
                throw new InvalidOperationException("Cannot call more than once");
            }

            if (_deviceStrongId == null)
            {
                _deviceStrongId = deviceStrongId;
            }
            else
            {
                throw new InvalidOperationException("Cannot call more than once");
            }
        }
        #endregion
        #region Private fields
        /// <summary>
        /// Read by IsValid, IsRenewable, key versioning and signature timestamps; it stays null
        /// until PostDeserializeInitialize runs.
        /// </summary>
        private IFpDateTimeProvider _dateTimeProvider;
        private IFpCryptoCompClientProvider _cryptoComp;
        private List<string> _userRoleMembership;
        private List<IFpProperty> _userProperties;
        private IFpDateTime _validFrom;
        private IFpDateTime _validTo;
        private IFpDateTime _refreshAfter;
        private UserAccountType _accountType;

        private string _loginName;
        private string _fullName;
        private string _userDetails;
        private string _userEmail;
        private string _deviceId;
        private byte[] _deviceStrongId;
        private byte[] _password;

        private int _systemId;
        private string _systemName;
        private string _rigOffPremUrl;
        private string _rigOnPremUrl;

        /// <summary>
        /// Symmetric keys indexed by version number; the entry with the highest version is the
        /// current key.
        /// </summary>
        private Dictionary<int, byte[]> _keyStore;
        private byte[] _hmacKey;

        private byte[] _keyPair;
        private byte[] _authorityPublicKey;
        private string _authorityPublicKeyId;
        private byte[] _authoritySignature;

        private string _directoryResourceUri;
        private string _directoryClientAppId;

        private int _longCommsTimeoutSecs;
        private int _shortCommsTimeoutSecs;
        #endregion

        #region Managed Only Field Properties
        /// <summary>
        /// Like the other managed-only setters here, assignment works only while IsDeserializing is
        /// true and throws otherwise, so these values can only come from deserialization.
        /// </summary>
        [DataMember]
        public int LongCommsTimeoutSecs
        {
            get
            {
                return _longCommsTimeoutSecs;
            }
            set
            {
                if (IsDeserializing)
                {
                    _longCommsTimeoutSecs = value;
                }
                else
                {
                    throw new InvalidOperationException("Cannot set property on client");
                }
            }
        }

        [DataMember]
        public int ShortCommsTimeoutSecs
        {
            get
            {
                return _shortCommsTimeoutSecs;
            }
            set
            {
                if (IsDeserializing)
                {
                    _shortCommsTimeoutSecs = value;
                }
                else
                {
                    throw new InvalidOperationException("Cannot set property on client");
                }
            }
        }

        /// <summary>
        /// Returns a shallow copy so callers cannot add or remove roles in the profile, and null
        /// stays null. The setter also requires the list to be unset, so it accepts a single
        /// assignment.
        /// </summary>
        [DataMember]
        public List<string> UserRoleMembership
        {
            get
            {
                if (_userRoleMembership == null)
                    return null;
                return new List<string>(_userRoleMembership);
            }
            set
            {
                if (IsDeserializing && _userRoleMembership == null)
                {
                    _userRoleMembership = value;
                }
                else
                {
                    throw new InvalidOperationException("Cannot set property on client");
                }
            }
        }

        /// <summary>
        /// Follows the same copy-on-read and set-once rule as UserRoleMembership; the copied list
        /// still refers to the same IFpProperty objects.
        /// </summary>
        [DataMember]
        public List<IFpProperty> UserProperties
        {
            get
            {
                if (_userProperties == null)
                    return null;
                return new List<IFpProperty>(_userProperties);
            }
            set
            {
                if (IsDeserializing && _userProperties == null)
                {
                    _userProperties = value;
                }
                else
                {
                    throw new InvalidOperationException("Cannot set property on client");
                }
            }
        }

        [DataMember]
        public IFpDateTime ValidFrom
        {
            get { return _validFrom; }
            set
            {
                if (IsDeserializing)
                {
                    _validFrom = value;
                }
                else
                {
                    throw new InvalidOperationException("Cannot set property on client");
                }
            }
        }

        [DataMember]
        public IFpDateTime ValidTo
        {
            get { return _validTo; }
            set
            {
                if (IsDeserializing)
                {
                    _validTo = value;
                }
                else
                {
                    throw new InvalidOperationException("Cannot set property on client");
                }
            }
        }

        [DataMember]
        public IFpDateTime RefreshAfter
        {
            get { return _refreshAfter; }
            set
            {
                if (IsDeserializing)
                {
                    _refreshAfter = value;
                }
                else
                {
                    throw new InvalidOperationException("Cannot set property on client");
                }
            }
        }

        [DataMember]
        public UserAccountType AccountType
        {
            get { return _accountType; }
            set
            {
                if (IsDeserializing)
                {
                    _accountType = value;
                }
                else
                {
                    throw new InvalidOperationException("Cannot set property on client");
                }
            }
        }

        [DataMember]
        public string SystemName
        {
            get { return _systemName; }
            set
            {
                if (IsDeserializing)
                {
                    _systemName = value;
                }
                else
                {
                    throw new InvalidOperationException("Cannot set property on client");
                }
            }
        }

        [DataMember]
        public string RigOffPremUrl
        {
            get { return _rigOffPremUrl; }
            set
            {
                if (IsDeserializing)
                {
                    _rigOffPremUrl = value;
                }
                else
                {
                    throw new InvalidOperationException("Cannot set property on client");
                }
            }
        }

        [DataMember]
        public string RigOnPremUrl
        {
            get { return _rigOnPremUrl; }
            set
            {
                if (IsDeserializing)
                {
                    _rigOnPremUrl = value;
                }
                else
                {
                    throw new InvalidOperationException("Cannot set property on client");
                }
            }
        }

        [IgnoreDataMember]
        public bool IsValid
        {
            get
            {
                // Both bounds are exclusive, so a current UTC time exactly equal to ValidFrom or
                // ValidTo counts as invalid. With either bound missing, the result is false
                // without asking the time provider, which is the state after ClearAll.
                if (_validFrom != null && _validTo != null)
                {
                    var now = _dateTimeProvider.GetUtcNow().DateTime;
                    return (now > _validFrom.DateTime) && (now < _validTo.DateTime);
                }
                else
                {
                    return false;
                }
            }
        }

        [IgnoreDataMember]
        public bool IsRenewable
        {
            get
            {
                // True once the refresh time or the expiry has passed. For example, RefreshAfter
                // 10:00, ValidTo 12:00 and now 11:00 give true. If either time is missing, renewal
                // is always reported as needed.
                if (_refreshAfter != null && _validTo != null)
                {
                    var now = _dateTimeProvider.GetUtcNow().DateTime;
                    return (now > _refreshAfter.DateTime) || (now > _validTo.DateTime);
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// String setters like this one accept a value only while the current one is null or empty,
        /// so the field can be filled once, or refilled while still empty.
        /// </summary>
        [DataMember]
        public string LoginName
        {
            get
            {
                return _loginName;
            }
            set
            {
                if (IsDeserializing && string.IsNullOrEmpty(_loginName))
                {
                    _loginName = value;
                }
                else
                {
                    throw new InvalidOperationException("Cannot set property on client");
                }
            }
        }

        [DataMember]
        public string FullName
        {
            get { return _fullName; }
            set
            {
                if (IsDeserializing && string.IsNullOrEmpty(_fullName))
                {
                    _fullName = value;
                }
                else
                {
                    throw new InvalidOperationException("Cannot set property on client");
                }
            }
        }

        [DataMember]
        public string UserDetails
        {
            get { return _userDetails; }
            set
            {
                if (IsDeserializing && string.IsNullOrEmpty(_userDetails))
                {
                    _userDetails = value;
                }
                else
                {
                    throw new InvalidOperationException("Cannot set property on client");
                }
            }
        }

        [DataMember]
        public string UserEmail
        {
            get { return _userEmail; }
            set
            {
                if (IsDeserializing && string.IsNullOrEmpty(_userEmail))
                {
                    _userEmail = value;
                }
                else
                {
                    throw new InvalidOperationException("Cannot set property on client");
                }
            }
        }

        [DataMember]
        public string DeviceId
        {
            get
            {
                return _deviceId;
            }
            set
            {
                if (IsDeserializing && string.IsNullOrEmpty(_deviceId))
                {
                    _deviceId = value;
                }
                else
                {
                    throw new InvalidOperationException("Cannot set property on client");
                }
            }
        }

        [DataMember]
        public string DirectoryClientAppId
        {
            get { return _directoryClientAppId; }
            set
            {
                if (IsDeserializing && string.IsNullOrEmpty(_directoryClientAppId))
                {
                    _directoryClientAppId = value;
                }
                else
                {
                    throw new InvalidOperationException("Cannot set property on client");
                }
            }
        }

        [DataMember]
        public string DirectoryResourceUri
        {
            get { return _directoryResourceUri; }
            set
            {
                if (IsDeserializing && string.IsNullOrEmpty(_directoryResourceUri))
                {
                    _directoryResourceUri = value;
                }
                else
                {
                    throw new InvalidOperationException("Cannot set property on client");
                }
            }
        }

        [DataMember]
        public int SystemId
        {
            get
            {
                return _systemId;
            }
            set
            {
                if (IsDeserializing)
                {
                    _systemId = value;
                }
                else
                {
                    throw new InvalidOperationException("Cannot set property on client");
                }
            }
        }

        /// <summary>
        /// Returns the live dictionary rather than a copy, so keys added through AddSymmetricKey
        /// appear here and changes made by a caller reach the profile.
        /// </summary>
        [DataMember]
        public Dictionary<int, byte[]> SymmetricKeys
        {
            get
            {
                return _keyStore;
            }
            set
            {
                if (IsDeserializing)
                {
                    _keyStore = value;
                }
                else
                {
                    throw new InvalidOperationException("Cannot set property on client");
                }
            }
        }

        /// <summary>
        /// Reading always throws; inside the class the key is reached only through GetHmacKey for
        /// SignTextHmac256.
        /// </summary>
        [DataMember]
        public byte[] HmacKey
        {
            get
            {
                throw new InvalidOperationException("Cannot get this property");
            }
            set
            {
                if (IsDeserializing && _hmacKey == null)
                {
                    _hmacKey = value;
                }
                else
                {
                    throw new InvalidOperationException("Cannot set property on client");
                }
            }
        }

        [IgnoreDataMember]
        public int CurrentKeyVersion
        {
            get
            {
                // Gives the same version that GetSymmetricKey() picks. Max throws
                // InvalidOperationException when the store is empty.
                return _keyStore.Keys.Max();
            }
        }

        /// <summary>
        /// Reading always throws, and the pair is used only internally by SignText and SignData.
        /// Outside deserialization it can still be replaced through SetKeyPair.
        /// </summary>
        [DataMember]
        public byte[] KeyPair
        {
            get
            {
                throw new InvalidOperationException("Get operation not allowed");
            }
            set
            {
                if (IsDeserializing && _keyPair == null)
                {
                    _keyPair = value;
                }
                else
                {
                    throw new InvalidOperationException("Cannot set property on client");
                }
            }
        }

        [DataMember]
        public byte[] AuthorityPublicKey
        {
            get
            {
                return _authorityPublicKey;
            }
            set
            {
                if (IsDeserializing && _authorityPublicKey == null)
                {
                    _authorityPublicKey = value;
                }
                else
                {
                    throw new InvalidOperationException("Cannot set property on client");
                }
            }
        }

        [DataMember]
        public byte[] AuthoritySignature
        {
            get { return _authoritySignature; }
            set
            {
                if (IsDeserializing && _authoritySignature == null)
                {
                    _authoritySignature = value;
                }
                else
                {
                    throw new InvalidOperationException("Cannot set property on client");
                }
            }
        }

        [DataMember]
        public string AuthorityPublicKeyId
        {
            get { return _authorityPublicKeyId; }
            set
            {
                if (IsDeserializing && string.IsNullOrEmpty(_authorityPublicKeyId))
                {
                    _authorityPublicKeyId = value;
                }
                else
                {
                    throw new InvalidOperationException("Cannot set property on client");
                }
            }
        }
        #endregion

        /// <summary>
        /// Wipes the profile: byte arrays are zeroed before their references are dropped, strings
        /// become empty and dates become null. The role list, property list and key store are
        /// dereferenced directly, so all three must be non-null when this runs.
        /// </summary>
        public void ClearAll()
        {
            this._userRoleMembership.Clear();
            this._userRoleMembership = null;

            this._userProperties.Clear();
            this._userProperties = null;

            // The keys are copied with ToList because the loop writes back into the dictionary
            // while iterating, which a live enumeration of Keys would not allow.
            foreach (var key in _keyStore.Keys.ToList())
            {
                var value = _keyStore[key];
                // Zeroes the array in place, so any other holder of the same array, such as a
                // caller that read SymmetricKeys, also sees zeros.
                Array.Clear(value, 0, value.Length);
                _keyStore[key] = value;
            }
            _keyStore.Clear();
            _keyStore = null;

            if (_password != null)
                Array.Clear(_password, 0, _password.Length);

            _password = null;

            if (_deviceStrongId != null)
                Array.Clear(_deviceStrongId, 0, _deviceStrongId.Length);
            _deviceStrongId = null;

            if (_keyPair != null)
                Array.Clear(_keyPair, 0, _keyPair.Length);
            _keyPair = null;

            if (_authorityPublicKey != null)
                Array.Clear(_authorityPublicKey, 0, _authorityPublicKey.Length);
            _authorityPublicKey = null;

            if (_authoritySignature != null)
                Array.Clear(_authoritySignature, 0, _authoritySignature.Length);
            _authoritySignature = null;

            _authorityPublicKeyId = string.Empty;

            this._loginName = string.Empty;
            this._fullName = string.Empty;
            this._userDetails = string.Empty;
            this._userEmail = string.Empty;
            this._deviceId = string.Empty;

            // With the providers and the dates cleared, IsValid returns false and IsRenewable
            // returns true without touching the time provider.
            this._dateTimeProvider = null;
            this._cryptoComp = null;

            this._validFrom = null;
            this._validTo = null;
            this._refreshAfter = null;
            this._accountType = UserAccountType.None;

            this._systemId = 0;
        }

        /// <summary>
        /// Generates a random key through the crypto component and stores it under a new version.
        /// It becomes the current encryption key when that version is the highest in the store.
        /// </summary>
        public void AddSymmetricKey()
        {
            byte[] newKeyBytes = _cryptoComp.MakeRandomKey();
            AddSymmetricKey(newKeyBytes);
        }

        public void AddSymmetricKey(byte[] keyBytes)
        {
            // The version number comes from FpIdClient.GetNewKeyVersion, based on the time
            // provider. Dictionary.Add throws ArgumentException if two keys receive the same
            // version.
            var timeStamp = FpIdClient.GetNewKeyVersion(_dateTimeProvider);
            if (_keyStore == null)
            {
                _keyStore = new Dictionary<int, byte[]>();
            }
            _keyStore.Add(timeStamp, keyBytes);
        }

        /// <summary>
        /// Replaces the RSA key pair at any time, unlike the KeyPair setter, which works only
        /// during deserialization.
        /// </summary>
        public void SetKeyPair(byte[] keyPair)
        {
            _keyPair = keyPair;
        }

        /// <summary>
        /// Serializes and encrypts with the current key. DecryptStringToObject reads the result
        /// back while that key is still the highest; the timestamp overload reads it after a newer
        /// key is added.
        /// </summary>
        public string EncryptObjectToString<T>(T source)
        {
            return source.SerializeToString<T>(_cryptoComp, GetSymmetricKey(), true);
        }

        public Stream EncryptObjectToStream<T>(T source, Stream stream)
        {
            return source.SerializeToStream<T>(stream, _cryptoComp, GetSymmetricKey(), true);
        }

        public T DecryptStringToObject<T>(string str)
        {
            return FpExtensions.Deserialize<T>(str, _cryptoComp, GetSymmetricKey(), true);
        }

        /// <summary>
        /// Decrypts with the key stored under keyTimestamp, for data encrypted before a newer key
        /// was added. An unknown version throws KeyNotFoundException.
        /// </summary>
        public T DecryptStringToObject<T>(string str, int keyTimestamp)
        {
            return FpExtensions.Deserialize<T>(str, _cryptoComp, GetSymmetricKey(keyTimestamp), true);
        }

        public T DecryptStreamToObject<T>(Stream stream)
        {
            return FpExtensions.Deserialize<T>(stream, _cryptoComp, GetSymmetricKey(), true);
        }

        public T DecryptStreamToObject<T>(Stream stream, int keyTimestamp)
        {
            return FpExtensions.Deserialize<T>(stream, _cryptoComp, GetSymmetricKey(keyTimestamp), true);
        }

        /// <summary>
        /// With compress set, the text is compressed first and the bytes are then encrypted.
        /// DecryptText must be called with the same flag so the two steps are undone in reverse
        /// order.
        /// </summary>
        public byte[] EncryptText(string text, bool compress)
        {
            if (compress)
            {
                return _cryptoComp.EncryptBytes(_cryptoComp.CompressString(text), GetSymmetricKey());
            }
            else
            {
                return _cryptoComp.EncryptText(text, GetSymmetricKey());
            }
        }

        /// <summary>
        /// Mirrors EncryptText for raw bytes; the compress flag must match the decompress flag
        /// later passed to DecryptData.
        /// </summary>
        public byte[] EncryptData(byte[] data, bool compress)
        {
            if (compress)
            {
                return _cryptoComp.EncryptBytes(_cryptoComp.CompressData(data), GetSymmetricKey());
            }
            else
            {
                return _cryptoComp.EncryptBytes(data, GetSymmetricKey());
            }
        }

        /// <summary>
        /// Decrypts with the current key, then decompresses when decompress is set, reversing
        /// EncryptText.
        /// </summary>
        public string DecryptText(byte[] cipherData, bool decompress)
        {
            if (decompress)
            {
                return _cryptoComp.DecompressString(_cryptoComp.DecryptBytes(cipherData, GetSymmetricKey()));
            }
            else
            {
                return _cryptoComp.DecryptText(cipherData, GetSymmetricKey());
            }
        }

        /// <summary>
        /// Same as the other DecryptText, but uses the key stored under keyTimestamp instead of the
        /// highest version.
        /// </summary>
        public string DecryptText(byte[] cipherData, bool decompress, int keyTimestamp)
        {
            if (decompress)
            {
                return _cryptoComp.DecompressString(_cryptoComp.DecryptBytes(cipherData, GetSymmetricKey(keyTimestamp)));
            }
            else
            {
                return _cryptoComp.DecryptText(cipherData, GetSymmetricKey(keyTimestamp));
            }
        }

        /// <summary>
        /// Byte counterpart of DecryptText, using the current key.
        /// </summary>
        public byte[] DecryptData(byte[] cipherData, bool decompress)
        {
            if (decompress)
            {
                return _cryptoComp.DecompressData(_cryptoComp.DecryptBytes(cipherData, GetSymmetricKey()));
            }
            else
            {
                return _cryptoComp.DecryptBytes(cipherData, GetSymmetricKey());
            }
        }

        public byte[] DecryptData(byte[] cipherData, bool decompress, int keyTimestamp)
        {
            if (decompress)
            {
                return _cryptoComp.DecompressData(_cryptoComp.DecryptBytes(cipherData, GetSymmetricKey(keyTimestamp)));
            }
            else
            {
                return _cryptoComp.DecryptBytes(cipherData, GetSymmetricKey(keyTimestamp));
            }
        }

        /// <summary>
        /// Converts the text to bytes with FpLib.StringToByte and returns the crypto component's
        /// Hmac256 result under the profile's HMAC key.
        /// </summary>
        public string SignTextHmac256(string text)
        {
            var textBytes = FpLib.StringToByte(text);
            return _cryptoComp.Hmac256(GetHmacKey(), textBytes);
        }

        public IFpRsaSignature SignText(string text)
        {
#pragma warning disable CS0618 // Type or member is obsolete
            // Packs what a verifier needs: the signer's login and device, the current UTC time,
            // and the signature made with the key pair. It also adds the public key taken from
            // that pair, plus the authority's signature, public key and key id that vouch for it.
            return new FpRsaSignature(_loginName, _deviceId, _dateTimeProvider.GetUtcNow(),
                _cryptoComp.RsaSignData(text, _keyPair), _cryptoComp.RsaGetPublicKeyFromBytes(_keyPair),
                _authoritySignature, _authorityPublicKey, _authorityPublicKeyId);
#pragma warning restore CS0618 // Type or member is obsolete
        }

        public IFpRsaSignature SignData(byte[] data)
        {
#pragma warning disable CS0618 // Type or member is obsolete
            return new FpRsaSignature(_loginName, _deviceId, _dateTimeProvider.GetUtcNow(),
                _cryptoComp.RsaSignData(data, _keyPair), _cryptoComp.RsaGetPublicKeyFromBytes(_keyPair),
                _authoritySignature, _authorityPublicKey, _authorityPublicKeyId);
#pragma warning restore CS0618 // Type or member is obsolete
        }

        /// <summary>
        /// Checks against the public key carried in the signature, and that key, bound to the
        /// signer and device, against this profile's authority public key.
        /// </summary>
        public bool VerifyText(string text, IFpRsaSignature rsaSignature)
        {
            // The && stops early, so the authority check on the public key runs only when the
            // signature over the text holds.
            return _cryptoComp.RsaVerifySignature(text, rsaSignature.PublicKey, rsaSignature.Signature)
                && _cryptoComp.RsaVerifyPublicKey(rsaSignature.PublicKey, _authorityPublicKey, rsaSignature.AuthoritySignature, rsaSignature.UserName, rsaSignature.Device);
        }

        /// <summary>
        /// Runs the same two checks as VerifyText, over raw bytes.
        /// </summary>
        public bool VerifyData(byte[] data, IFpRsaSignature rsaSignature)
        {
            return _cryptoComp.RsaVerifySignature(data, rsaSignature.PublicKey, rsaSignature.Signature)
                && _cryptoComp.RsaVerifyPublicKey(rsaSignature.PublicKey, _authorityPublicKey, rsaSignature.AuthoritySignature, rsaSignature.UserName, rsaSignature.Device);
        }

        public void Dispose()
        {
            // Disposing wipes the profile through ClearAll, so the lists and the key store must be
            // set here as well.
            this.ClearAll();
        }

        private byte[] GetSymmetricKey()
        {
            if (_keyStore.Keys.Count > 0)
            {
                // Picks the highest version; for example, keys stored under 100 and 250 give the
                // key under 250.
                var myKey = _keyStore.Keys.Max();
                return _keyStore[myKey];
            }
            else
            {
                throw new InvalidOperationException("No encryption keys defined");
            }
        }

        private byte[] GetSymmetricKey(int timeStamp)
        {
            if (_keyStore.Keys.Count > 0)
            {
                // The count check only catches an empty store; a version not present makes the
                // dictionary indexer throw KeyNotFoundException.
                return _keyStore[timeStamp];
            }
            else
            {
                throw new InvalidOperationException("No encryption keys defined");
            }
        }

        private byte[] GetHmacKey()
        {
            return _hmacKey;
        }
    }
}
