/*
 * Holds one user's profile and secret key material on the server as a data contract. Most
 * data-member getters return their field only while the inherited IsSerializing flag is set, so
 * values go in through setters and come out through serialization, while the rest of the class
 * works on the private fields directly. Symmetric keys live in a dictionary keyed by version;
 * every encrypt and decrypt method picks a key through GetSymmetricKey (newest or a given version)
 * and hands the work to the crypto provider, optionally compressing. MakeEncryptedUserClient
 * serializes, compresses and encrypts the whole object under a key derived from login, password
 * and device id. ClearAll, also run by Dispose, zeroes arrays in place and drops references, after
 * which the crypto methods can no longer run.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp
{
    /// <summary>
    /// A dto implementing the IFpUser interface on the server
    /// Includes the symmetric key
    /// Can include public/private key pairs
    /// </summary>
    [DataContract]
    [KnownType(typeof(FpProperty))]
    [KnownType(typeof(List<IFpProperty>))]
    [KnownType(typeof(FpDateTime))]
    public sealed class FpUserServer : FpBase, IFpUser, IDisposable
    {
        /// <summary>
        /// Supplies the current UTC time for IsValid and IsRenewable, and is handed to
        /// FpIdClient.GetNewKeyVersion when a key is added.
        /// </summary>
        IFpDateTimeProvider _dateTimeProvider;
        /// <summary>
        /// Performs every encrypt, decrypt, compress, key-generation and verification step in this
        /// class.
        /// </summary>
        IFpCryptoCompClientProvider _cryptoComp;

        /// <summary>
        /// Role names; replaced or extended by AddGroupMembership and exposed through
        /// UserRoleMembership.
        /// </summary>
        List<string> _userRoleMembership;
        List<IFpProperty> _userProperties;
        IFpDateTime _validFrom;
        IFpDateTime _validTo;
        IFpDateTime _refreshAfter;
        UserAccountType _accountType;

        string _loginName, _fullName, _userDetails, _userEmail, _deviceId;
        int _systemId;
        string _systemName;
        string _rigOffPremUrl;
        string _rigOnPremUrl;
        /// <summary>
        /// _deviceStrongId and _password are set only by the four-argument constructor and are used
        /// only to derive the key in MakeEncryptedUserClient(bool).
        /// </summary>
        byte[] _deviceStrongId;
        byte[] _password;

        Dictionary<int, byte[]> _keyStore;       // key value is timestamp which is used as a version marker
        /// <summary>
        /// Reachable through HmacKey and zeroed by ClearAll.
        /// </summary>
        byte[] _hmacKey;

        /// <summary>
        /// Set through the KeyPair setter or SetKeyPair.
        /// </summary>
        byte[] _keyPair;
        /// <summary>
        /// Passed to RsaVerifyPublicKey by VerifyText and VerifyData, so it must be set before
        /// verifying.
        /// </summary>
        byte[] _authorityPublicKey;
        string _authorityPublicKeyId;
        byte[] _authoritySignature;

        string _directoryResourceUri;
        string _directoryClientAppId;

        /// <summary>
        /// Leaves _dateTimeProvider and _cryptoComp null, and no other member sets them. An
        /// instance built this way can carry and serialize data, but IsValid, IsRenewable and the
        /// encrypt and decrypt methods throw NullReferenceException on it.
        /// </summary>
        public FpUserServer()
        {
        }

        /// <summary>
        /// Keeps the password and device-id arrays by reference, not as copies, so ClearAll later
        /// zeroes the caller's own arrays too.
        /// </summary>
        public FpUserServer(IFpDateTimeProvider dateTimeProvider, IFpCryptoCompProvider cryptoComp, byte[] password, byte[] deviceStrongId)
        {
            _dateTimeProvider = dateTimeProvider;
            _cryptoComp = cryptoComp;
            _password = password;
            _deviceStrongId = deviceStrongId;
        }

        /// <summary>
        /// LongCommsTimeoutSecs and ShortCommsTimeoutSecs are plain auto-properties that, unlike
        /// most members here, can be read at any time.
        /// </summary>
        [DataMember]
        public int LongCommsTimeoutSecs { get; set; }
        [DataMember]
        public int ShortCommsTimeoutSecs { get; set; }
        /// <summary>
        /// As with most data members in this class, the getter returns the field only while the
        /// inherited IsSerializing flag is true and throws InvalidOperationException otherwise, so
        /// values can be set freely but read back only during serialization. Use AddGroupMembership
        /// to extend the roles.
        /// </summary>
        [DataMember]
        public List<string> UserRoleMembership
        {
            get
            {
                if (IsSerializing)
                    return _userRoleMembership;

                throw new InvalidOperationException("Cannot get this property");
            }
            set
            {
                _userRoleMembership = value;
            }
        }
        /// <summary>
        /// One of the few data members readable outside serialization, along with RefreshAfter and
        /// the two timeout settings.
        /// </summary>
        [DataMember]
        public List<IFpProperty> UserProperties
        {
            get
            {
                return _userProperties;
            }
            set
            {
                _userProperties = value;
            }
        }

        /// <summary>
        /// Readable only during serialization; IsValid reads the field directly instead.
        /// </summary>
        [DataMember]
        public IFpDateTime ValidFrom
        {
            get
            {
                if (IsSerializing)
                    return _validFrom;

                throw new InvalidOperationException("Cannot get this property");
            }
            set
            {
                _validFrom = value;
            }
        }
        [DataMember]
        public IFpDateTime ValidTo
        {
            get
            {
                if (IsSerializing)
                    return _validTo;

                throw new InvalidOperationException("Cannot get this property");
            }
            set
            {
                _validTo = value;
            }
        }
        [DataMember]
        public IFpDateTime RefreshAfter
        {
            get
            {
                return _refreshAfter;
            }
            set
            {
                _refreshAfter = value;
            }
        }
        [DataMember]
        public UserAccountType AccountType
        {
            get
            {
                if (IsSerializing)
                    return _accountType;

                throw new InvalidOperationException("Cannot get this property");
            }
            set
            {
                _accountType = value;
            }
        }
        [DataMember]
        public string SystemName
        {
            get
            {
                if (IsSerializing)
                    return _systemName;

                throw new InvalidOperationException("Cannot get this property");
            }
            set
            {
                _systemName = value;
            }
        }
        [DataMember]
        public string RigOffPremUrl
        {
            get
            {
                if (IsSerializing)
                    return _rigOffPremUrl;

                throw new InvalidOperationException("Cannot get this property");
            }
            set
            {
                _rigOffPremUrl = value;
            }
        }
        [DataMember]
        public string RigOnPremUrl
        {
            get
            {
                if (IsSerializing)
                    return _rigOnPremUrl;

                throw new InvalidOperationException("Cannot get this property");
            }
            set
            {
                _rigOnPremUrl = value;
            }
        }

        /// <summary>
        /// Unlike its neighbours it has no DataMember attribute, and ClearAll does not touch it.
        /// </summary>
        public List<string> EnabledFeatures { get; set; }

        #region IFpProfile Members

        /// <summary>
        /// True only when the current time is strictly between ValidFrom and ValidTo. For example,
        /// with 09:00 and 17:00 as the bounds, 12:00 gives true, but exactly 09:00 or 17:00 gives
        /// false. It throws NullReferenceException when the provider or either bound is null, as
        /// after ClearAll.
        /// </summary>
        [IgnoreDataMember]
        public bool IsValid
        {
            get
            {
                var now = _dateTimeProvider.GetUtcNow().DateTime;
                return now > _validFrom.DateTime && now < _validTo.DateTime;
            }
        }
        /// <summary>
        /// True once the current time passes either RefreshAfter or ValidTo, and it ignores
        /// ValidFrom. For example, with RefreshAfter 12:00 and ValidTo 17:00, 11:00 gives false and
        /// 13:00 gives true, so an expired profile also counts as renewable.
        /// </summary>
        [IgnoreDataMember]
        public bool IsRenewable
        {
            get
            {
                var now = _dateTimeProvider.GetUtcNow().DateTime;
                return now > _refreshAfter.DateTime || now > _validTo.DateTime;
            }
        }
        [DataMember]
        public string LoginName
        {
            get
            {
                if (IsSerializing)
                    return _loginName;

                throw new InvalidOperationException("Cannot get this property");
            }
            set
            {
                _loginName = value;
            }
        }

        [DataMember]
        public string FullName
        {
            get
            {
                if (IsSerializing)
                    return _fullName;

                throw new InvalidOperationException("Cannot get this property");
            }
            set
            {
                _fullName = value;
            }
        }

        [DataMember]
        public string UserDetails
        {
            get
            {
                if (IsSerializing)
                    return _userDetails;

                throw new InvalidOperationException("Cannot get this property");
            }
            set
            {
                _userDetails = value;
            }
        }
        [DataMember]
        public string UserEmail
        {
            get
            {
                if (IsSerializing)
                    return _userEmail;

                throw new InvalidOperationException("Cannot get this property");
            }
            set
            {
                _userEmail = value;
            }
        }
        [DataMember]
        public string DirectoryClientAppId
        {
            get
            {
                if (IsSerializing)
                    return _directoryClientAppId;

                throw new InvalidOperationException("Cannot get this property");
            }
            set
            {
                _directoryClientAppId = value;
            }
        }
        [DataMember]
        public string DirectoryResourceUri
        {
            get
            {
                if (IsSerializing)
                    return _directoryResourceUri;

                throw new InvalidOperationException("Cannot get this property");
            }
            set
            {
                _directoryResourceUri = value;
            }
        }
        [DataMember]
        public string DeviceId
        {
            get
            {
                if (IsSerializing)
                    return _deviceId;

                throw new InvalidOperationException("Cannot get this property");
            }
            set
            {
                _deviceId = value;
            }
        }
        [DataMember]
        public int SystemId
        {
            get
            {
                if (IsSerializing)
                    return _systemId;

                throw new InvalidOperationException("Cannot get this property");
            }
            set
            {
                _systemId = value;
            }
        }
        #endregion


        #region IFpUser Members

        /// <summary>
        /// Assigning replaces the whole key store by reference. Outside serialization the getter
        /// throws, so other code reaches the keys through CurrentKeyVersion and the encrypt and
        /// decrypt methods.
        /// </summary>
        [DataMember]
        public Dictionary<int, byte[]> SymmetricKeys
        {
            get
            {
                if (IsSerializing)
                    return _keyStore;

                throw new InvalidOperationException("Cannot get this property");
            }
            set
            {
                _keyStore = value;
            }
        }
        [DataMember]
        public byte[] HmacKey
        {
            get
            {
                if (IsSerializing)
                    return _hmacKey;

                throw new InvalidOperationException("Cannot get this property");
            }
            set
            {
                _hmacKey = value;
            }
        }

        /// <summary>
        /// Enumerable.Max throws InvalidOperationException when the store is empty; a store that
        /// was never set or was cleared throws NullReferenceException instead.
        /// </summary>
        [IgnoreDataMember]
        public int CurrentKeyVersion
        {
            get
            {
                return _keyStore.Keys.Max();    // guarantees index keys can be used in any order but always returns the latest version i.e. highest timestamp
            }
        }

        [DataMember]
        public byte[] KeyPair
        {
            get
            {
                if (IsSerializing)
                    return _keyPair;

                throw new InvalidOperationException("Cannot get this property.");
            }
            set
            {
                _keyPair = value;
            }
        }

        [DataMember]
        public byte[] AuthorityPublicKey
        {
            get
            {
                if (IsSerializing)
                    return _authorityPublicKey;

                throw new InvalidOperationException("Cannot get this property");
            }
            set
            {
                _authorityPublicKey = value;
            }
        }
        [DataMember]
        public byte[] AuthoritySignature
        {
            get
            {
                if (IsSerializing)
                    return _authoritySignature;

                throw new InvalidOperationException("Cannot get this property");
            }
            set
            {
                _authoritySignature = value;
            }
        }

        [DataMember]
        public string AuthorityPublicKeyId
        {
            get
            {
                if (IsSerializing)
                    return _authorityPublicKeyId;

                throw new InvalidOperationException("Cannot get this property");
            }
            set
            {
                _authorityPublicKeyId = value;
            }
        }

        #endregion

        /// <summary>
        /// Merge the userGroups array into this._userGroups without duplicates
        /// </summary>
        /// <param name="userGroups"></param>
        public void AddGroupMembership(IEnumerable<string> userGroups)
        {
            // Null or empty input leaves the role list unchanged.
            if (userGroups != null && userGroups.Any())
            {
                // When no roles exist yet, the list becomes a fresh copy of the input without any
                // filtering.
                if (_userRoleMembership == null || _userRoleMembership.Count == 0)
                {
                    _userRoleMembership = userGroups.ToList();
                    return;
                }

                // ToList runs the filter before AddRange changes the list, so each incoming name
                // is tested against the roles held before this call; for example, existing [A, B]
                // with input [B, C] gives [A, B, C].
                IList<string> result = userGroups.Where(x => !_userRoleMembership.Contains(x)).ToList();
                _userRoleMembership.AddRange(result);
            }
        }

        /// <summary>
        /// Zero all properties that are sensitive
        /// </summary>
        public void ClearAll()
        {
            // Each list is emptied before it is dropped, so any other holder of the same list
            // instance also sees it empty.
            _userRoleMembership?.Clear();
            _userRoleMembership = null;
            _userProperties?.Clear();
            _userProperties = null;

            if (_keyStore != null)
            {
                // The loop writes dictionary entries while iterating, so it walks a copied key
                // list rather than the live Keys collection. Each key array is zeroed in place
                // before the store is cleared and released.
                foreach (int key in _keyStore.Keys.ToList())
                {
                    byte[] bytes = _keyStore[key];
                    Array.Clear(bytes, 0, bytes.Length);
                    _keyStore[key] = bytes;
                }
                _keyStore.Clear();
            }
            _keyStore = null;

            // Byte arrays are zeroed in place and then released, so any other reference to the
            // same array, such as the password array passed to the constructor, now reads zeros.
            if (_hmacKey != null)
                Array.Clear(_hmacKey, 0, _hmacKey.Length);
            _hmacKey = null;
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
            // Strings are reset to empty rather than null; since strings are immutable, their old
            // contents are only dereferenced, not overwritten.
            _authorityPublicKeyId = string.Empty;

            _loginName = string.Empty;
            _fullName = string.Empty;
            _userDetails = string.Empty;
            _userEmail = string.Empty;
            _deviceId = string.Empty;
            // Once the providers are dropped, IsValid, IsRenewable and every crypto method fail
            // after this call.
            _dateTimeProvider = null;
            _cryptoComp = null;

            _validFrom = null;
            _validTo = null;
            _refreshAfter = null;
            // Members not reset here keep their values: SystemName, the URL and directory fields,
            // the timeouts, EnabledFeatures and the public-facing RefreshAfter setter's field
            // aside.
            _accountType = UserAccountType.None;

            _systemId = 0;

        }

        /// <summary>
        /// Generates a random key with the crypto provider and stores it through the overload
        /// below.
        /// </summary>
        public void AddSymmetricKey()
        {
            byte[] encryptionKey = _cryptoComp.MakeRandomKey();

            AddSymmetricKey(encryptionKey);
        }
        public void AddSymmetricKey(byte[] keyBytes)
        {
            // GetSymmetricKey always picks the highest version, so the new key becomes the
            // encryption key only if this version exceeds every existing one.
            int newTimestamp = FpIdClient.GetNewKeyVersion(_dateTimeProvider);

            if (_keyStore == null)
            {
                _keyStore = new Dictionary<int, byte[]>();
            }

            // Dictionary.Add throws ArgumentException if this version already exists. The array is
            // stored by reference, not copied.
            _keyStore.Add(newTimestamp, keyBytes);
        }


        /// <summary>
        /// Same effect as the KeyPair setter; it stores the reference as given.
        /// </summary>
        public void SetKeyPair(byte[] keyPair)
        {
            _keyPair = keyPair;
        }

        #region Encryption and Decryption Methods

        /// <summary>
        /// Every encrypt method uses the highest-versioned key, and the decrypt overloads without a
        /// version also take the highest. Once a newer key is added, data encrypted earlier needs
        /// the overloads that take keyTimestamp.
        /// </summary>
        public string EncryptObjectToString<T>(T source)
        {
            return source.SerializeToString<T>(_cryptoComp, GetSymmetricKey());
        }
        public Stream EncryptObjectToStream<T>(T source, Stream stream)
        {
            return source.SerializeToStream<T>(stream, _cryptoComp, GetSymmetricKey());
        }

        public T DecryptStringToObject<T>(string str)
        {
            return str.Deserialize<T>(_cryptoComp, GetSymmetricKey());
        }

        /// <summary>
        /// keyTimestamp must match a stored version exactly; otherwise the dictionary indexer in
        /// GetSymmetricKey throws KeyNotFoundException.
        /// </summary>
        public T DecryptStringToObject<T>(string str, int keyTimestamp)
        {
            return str.Deserialize<T>(_cryptoComp, GetSymmetricKey(keyTimestamp));
        }
        public T DecryptStreamToObject<T>(Stream stream)
        {
            return stream.Deserialize<T>(_cryptoComp, GetSymmetricKey());
        }

        public T DecryptStreamToObject<T>(Stream stream, int keyTimestamp)
        {
            return stream.Deserialize<T>(_cryptoComp, GetSymmetricKey(keyTimestamp));
        }

        /// <summary>
        /// With compress set, the text is compressed first and then encrypted as bytes; otherwise
        /// the provider's text encryption is used directly. DecryptText undoes these same two
        /// paths, so it must be called with the matching decompress flag.
        /// </summary>
        public byte[] EncryptText(string text, bool compress)
        {
            if (compress)
                return _cryptoComp.EncryptBytes(_cryptoComp.CompressString(text), GetSymmetricKey());
            else
                return _cryptoComp.EncryptText(text, GetSymmetricKey());
        }
        /// <summary>
        /// Same compress-then-encrypt choice as EncryptText, but for raw bytes; pair it with
        /// DecryptData and the same flag.
        /// </summary>
        public byte[] EncryptData(byte[] data, bool compress)
        {
            if (compress)
                return _cryptoComp.EncryptBytes(_cryptoComp.CompressData(data), GetSymmetricKey());
            else
                return _cryptoComp.EncryptBytes(data, GetSymmetricKey());
        }

        /// <summary>
        /// Reverses EncryptText with the newest key: it decrypts first, then decompresses when
        /// requested.
        /// </summary>
        public string DecryptText(byte[] cipherData, bool decompress)
        {
            if (decompress)
                return _cryptoComp.DecompressString(_cryptoComp.DecryptBytes(cipherData, GetSymmetricKey()));
            else
                return _cryptoComp.DecryptText(cipherData, GetSymmetricKey());
        }
        /// <summary>
        /// Decrypt text encrypted elsewhere with given key
        /// </summary>
        /// <param name="cipherData"></param>
        /// <param name="decompress"></param>
        /// <param name="keyTimestamp"></param>
        /// <returns></returns>
        public string DecryptText(byte[] cipherData, bool decompress, int keyTimestamp)
        {
            if (decompress)
                return _cryptoComp.DecompressString(_cryptoComp.DecryptBytes(cipherData, GetSymmetricKey(keyTimestamp)));
            else
                return _cryptoComp.DecryptText(cipherData, GetSymmetricKey(keyTimestamp));
        }
        /// <summary>
        /// Reverses EncryptData with the newest key, decrypting before any decompression.
        /// </summary>
        public byte[] DecryptData(byte[] cipherData, bool decompress)
        {
            if (decompress)
                return _cryptoComp.DecompressData(_cryptoComp.DecryptBytes(cipherData, GetSymmetricKey()));
            else
                return _cryptoComp.DecryptBytes(cipherData, GetSymmetricKey());
        }
        /// <summary>
        /// Decrypt data encrypted elsewhere with given key
        /// </summary>
        /// <param name="cipherData"></param>
        /// <param name="decompress"></param>
        /// <param name="keyTimestamp"></param>
        /// <returns></returns>
        public byte[] DecryptData(byte[] cipherData, bool decompress, int keyTimestamp)
        {
            if (decompress)
                return _cryptoComp.DecompressData(_cryptoComp.DecryptBytes(cipherData, GetSymmetricKey(keyTimestamp)));
            else
                return _cryptoComp.DecryptBytes(cipherData, GetSymmetricKey(keyTimestamp));
        }

        /// <summary>
        /// Throws InvalidOperationException on every call, as do SignText and SignData, so this
        /// class verifies signatures but does not produce them.
        /// </summary>
        public string SignTextHmac256(string text)
        {
            throw new InvalidOperationException();
        }

        public IFpRsaSignature SignText(string text)
        {
            throw new InvalidOperationException();
        }
        public IFpRsaSignature SignData(byte[] data)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Both checks must pass. The signature over the text must verify with the signer's public
        /// key, and that public key must verify against _authorityPublicKey with the authority
        /// signature, user name and device. The &amp;&amp; operator skips the second check when the
        /// first fails.
        /// </summary>
        public bool VerifyText(string text, IFpRsaSignature rsaSignature)
        {
            return _cryptoComp.RsaVerifySignature(text, rsaSignature.PublicKey, rsaSignature.Signature)
                && _cryptoComp.RsaVerifyPublicKey(rsaSignature.PublicKey, _authorityPublicKey, rsaSignature.AuthoritySignature, rsaSignature.UserName, rsaSignature.Device);
        }

        /// <summary>
        /// Same two-stage check as VerifyText, applied to raw bytes.
        /// </summary>
        public bool VerifyData(byte[] data, IFpRsaSignature rsaSignature)
        {
            return _cryptoComp.RsaVerifySignature(data, rsaSignature.PublicKey, rsaSignature.Signature)
                && _cryptoComp.RsaVerifyPublicKey(rsaSignature.PublicKey, _authorityPublicKey, rsaSignature.AuthoritySignature, rsaSignature.UserName, rsaSignature.Device);
        }


        #endregion

        /// <summary>
        /// Derives the key from login name, password and device id, so it must run before ClearAll
        /// or Dispose wipes them. The false branch calls the overload that takes the extra argument
        /// 1000.
        /// </summary>
        public byte[] MakeEncryptedUserClient(bool fullIterations = true)
        {
            byte[] key = null;

            if (fullIterations)
                key = _cryptoComp.MakeUserProfileKey(_loginName, _password, _deviceStrongId);
            else
                key = _cryptoComp.MakeUserProfileKey(_loginName, _password, _deviceStrongId, 1000);

            return MakeEncryptedUserClient(key);
        }

        /// <summary>
        /// Serializes this object to a string, compresses it and then encrypts it with the supplied
        /// key. A reader must decrypt, decompress and deserialize in that reverse order with the
        /// same key.
        /// </summary>
        public byte[] MakeEncryptedUserClient(byte[] key)
        {
            var userJson = this.SerializeToString();
            var userJsonCompressed = _cryptoComp.CompressString(userJson);
            var clientEncrypted = _cryptoComp.EncryptBytes(userJsonCompressed, key);

            return clientEncrypted;
        }

        /// <summary>
        /// Delegates to ClearAll, so a using block wipes the key material when the instance leaves
        /// scope; the object can't encrypt or decrypt afterwards.
        /// </summary>
        public void Dispose()
        {
            this.ClearAll();
        }

        /// <summary>
        /// Picks the highest version, like CurrentKeyVersion. An empty store throws
        /// InvalidOperationException, and a null store, as after ClearAll, throws
        /// NullReferenceException from the Keys access.
        /// </summary>
        private byte[] GetSymmetricKey()
        {
            if (_keyStore.Keys.Count > 0)
            {
                int latestTimestamp = _keyStore.Keys.Max();
                return _keyStore[latestTimestamp];
            }
            else
            {
                throw new InvalidOperationException("No encryption keys defined");
            }
        }
        /// <summary>
        /// The empty check runs first, so an empty store reports that no keys are defined rather
        /// than a missing version.
        /// </summary>
        private byte[] GetSymmetricKey(int timeStamp)
        {
            if (_keyStore.Keys.Count > 0)
            {
                return _keyStore[timeStamp];
            }
            else
            {
                throw new InvalidOperationException("No encryption keys defined");
            }
        }
    }
}
