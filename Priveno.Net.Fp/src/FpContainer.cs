/*
 * Keeps a payload as compressed, serialized bytes, optionally encrypted, together with a SHA-256
 * checksum and an RSA signature, and can freeze it with a lock. SetContent serializes an object
 * into the raw bytes, resets the key version to 0, and then refreshes the checksum and signature.
 * ApplyContentEncryption and RemoveContentEncryption switch the raw bytes between plain and
 * encrypted form through the user profile, and the key version records which key was used.
 * Checksum, signing and verification always work on decrypted bytes, so those values do not change
 * when only the encryption changes. Most data members accept writes only while the inherited
 * IsDeserializing flag is set. The providers are not data members, so PostDeserialize must supply
 * them after deserialization.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp
{
    [DataContract()]
    [KnownType(typeof(FpRsaSignature))]
    public class FpContainer : FpBase, IFpContainer, INotifyPropertyChanged
    {
        #region ComVariables
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Supplies compression, serialization, hashing and RSA verification, and both the
        /// constructor and PostDeserialize require it.
        /// </summary>
        private IFpCryptoCompClientProvider _ccp;
        private IFpDateTimeProvider _dtp;
        /// <summary>
        /// Written by Sign or by the deserializer, and read by VerifySignature for both the content
        /// check and the authority check.
        /// </summary>
        private IFpRsaSignature _signature;
        private IFpDateTime _signDateTime;
        /// <summary>
        /// Encrypts, decrypts and signs. It may be null: Sign then does nothing and Lock throws.
        /// </summary>
        private IFpUser _userProfile;
        #endregion

        #region Variables
        private bool _isLocked;
        /// <summary>
        /// A value of 0 means the raw bytes are not encrypted. Any other value is the profile key
        /// version that DecryptData needs to recover them.
        /// </summary>
        private int _keyVersion = 0;
        private double _percentComplete;
        private string _objectState;
        /// <summary>
        /// Stored as a list for the data contract, and copied with ToArray for every crypto call.
        /// </summary>
        private List<byte> _contentRawData;
        private decimal _contentId;
        private string _typeName = "";
        private string _checksum = "";
        private string _hyperlink = "";
        #endregion

        /// <summary>
        /// Leaves every provider null, so PostDeserialize must run before any content, checksum,
        /// signing or verification method is called.
        /// </summary>
        public FpContainer()
        {
        }

        /// <summary>
        /// The user profile is not checked here. A null profile passes, but signing is then skipped
        /// and Lock throws.
        /// </summary>
        public FpContainer(IFpCryptoCompClientProvider cryptoCompProvider, IFpDateTimeProvider dateTimeProvider, IFpUser userProfile)
        {
            _ccp = cryptoCompProvider;
            _dtp = dateTimeProvider;
            _userProfile = userProfile;
            if (_ccp == null) { throw new ArgumentException("CryptoComp required"); }
            if (_dtp == null) { throw new ArgumentException("DateTimeProvider required"); }
        }

        /// <summary>
        /// The fields are assigned before they are checked, so a call that throws still replaces
        /// the previously attached providers.
        /// </summary>
        public void PostDeserialize(IFpCryptoCompClientProvider cryptoCompProvider, IFpDateTimeProvider dateTimeProvider, IFpUser userProfile)
        {
            _ccp = cryptoCompProvider;
            _dtp = dateTimeProvider;
            _userProfile = userProfile;

            if (_ccp == null) { throw new ArgumentException("CryptoComp required"); }
            if (_dtp == null) { throw new ArgumentException("DateTimeProvider required"); }
        }

        [DataMember()]
        public decimal ContentId
        {
            // Drops any fractional part toward zero: a stored value of 12.7 reads as 12, and -3.9
            // reads as -3.
            get
            { return Math.Truncate(_contentId); }
            set
            {
                // ContentId and Hyperlink are the only setters that accept writes outside
                // deserialization, and only while the container is unlocked.
                if (IsDeserializing || !IsLocked)
                {
                    _contentId = value;
                    OnPropertyChanged("ContentId");
                }
                else
                { throw new InvalidOperationException(); }
            }
        }

        [DataMember()]
        public List<byte> ContentRawData
        {
            get
            { return _contentRawData; }
            set
            {
                // Outside deserialization, the raw bytes change only through SetContent and the
                // encryption methods, which write the field directly.
                if (IsDeserializing)
                {
                    _contentRawData = value;
                    OnPropertyChanged("ContentRawData");
                }
                else
                { throw new InvalidOperationException("Locked"); }
            }
        }

        [DataMember()]
        public int KeyVersion
        {
            get
            { return _keyVersion; }
            set
            {
                // Unlike most other setters, this one raises no change notification.
                if (IsDeserializing)
                {
                    _keyVersion = value;
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
        }

        [DataMember()]
        public double PercentComplete
        {
            get
            { return _percentComplete; }
            set
            {
                if (IsDeserializing)
                {
                    _percentComplete = value;
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
        }

        [DataMember()]
        public string ObjectState
        {
            get
            { return _objectState; }
            set
            {
                if (IsDeserializing)
                {
                    _objectState = value;
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
        }

        [DataMember()]
        public IFpDateTime SignDateTime
        {
            get { return _signDateTime; }
            set
            {
                if (IsDeserializing)
                {
                    _signDateTime = value;
                    OnPropertyChanged("SignDateTime");
                }
                else
                { throw new InvalidOperationException(); }
            }
        }

        [DataMember()]
        public IFpRsaSignature Signature
        {
            get { return _signature; }
            set
            {
                if (IsDeserializing)
                {
                    _signature = value;
                    OnPropertyChanged("Signature");
                }
                else
                { throw new InvalidOperationException(); }
            }
        }

        [DataMember()]
        public bool IsLocked
        {
            get
            { return _isLocked; }
            set
            {
                if (IsDeserializing)
                {
                    _isLocked = value;
                    // A notification is raised only when the deserialized value is true.
                    if (_isLocked)
                    { OnPropertyChanged("IsLocked"); }
                }
                else
                { throw new InvalidOperationException(""); }
            }
        }

        [DataMember()]
        public string Checksum
        {
            get { return _checksum; }
            set
            {
                if (IsDeserializing)
                {
                    _checksum = value;
                    OnPropertyChanged("Checksum");
                }
                else
                { throw new InvalidOperationException(); }

            }
        }

        [DataMember()]
        public string TypeName
        {
            get { return _typeName; }
            set
            {
                if (IsDeserializing)
                {
                    _typeName = value;
                    OnPropertyChanged("TypeName");
                }
                else
                { throw new InvalidOperationException("Locked"); }
            }
        }

        [DataMember()]
        public string Hyperlink
        {
            get { return _hyperlink; }
            set
            {
                if (IsDeserializing || !IsLocked)
                {
                    _hyperlink = value;
                    OnPropertyChanged("Hyperlink");
                }
                else
                { throw new InvalidOperationException(); }
            }
        }

        public T GetContent<T>()
        {
            byte[] byteData;
            // Only a positive key version causes decryption here.
            if (_keyVersion > 0)
            { byteData = _userProfile.DecryptData(_contentRawData.ToArray(), false, _keyVersion); }
            else
            { byteData = _contentRawData.ToArray(); }

            // The bytes are decompressed to a string, which is then deserialized into T using the
            // crypto provider.
            return _ccp.DecompressString(byteData).Deserialize<T>(_ccp, false);
        }

        /// <summary>
        /// Decodes the bytes the same way as GetContent but returns the decompressed text without
        /// deserializing it.
        /// </summary>
        public string GetContentAsJson()
        {
            byte[] byteData;
            if (_keyVersion > 0)
            { byteData = _userProfile.DecryptData(_contentRawData.ToArray(), false, _keyVersion); }
            else
            { byteData = _contentRawData.ToArray(); }

            return _ccp.DecompressString(byteData);
        }

        /// <summary>
        /// The key version is reset before UpdateChecksum and Sign, so both work on the freshly
        /// serialized bytes without a decryption step. Null content throws at GetType, and the
        /// stored type name is the short runtime name without its namespace. With no user profile,
        /// the previous signature stays in place.
        /// </summary>
        public void SetContent<T>(T content)
        {
            if (!IsLocked)
            {
                _typeName = content.GetType().Name;
                MemoryStream msData = new MemoryStream();
                content.SerializeToStream(msData, _ccp, true);
                // The whole stream buffer becomes the new raw data, which replaces any encrypted
                // bytes held before.
                _contentRawData = new List<byte>(msData.ToArray());
                _keyVersion = 0;
                UpdateChecksum();
                Sign();
                OnPropertyChanged("KeyVersion");
                OnPropertyChanged("TypeName");
                OnPropertyChanged("ContentRawData");
            }
            else
            { throw new InvalidOperationException(); }
        }

        /// <summary>
        /// Does nothing, silently, when the container is locked or already encrypted. The checksum
        /// and signature are not recomputed because both are taken over the decrypted bytes.
        /// </summary>
        public void ApplyContentEncryption()
        {
            if (!IsLocked)
            {
                if (_keyVersion == 0)
                {
                    _contentRawData = new List<byte>(_userProfile.EncryptData(_contentRawData.ToArray(), false));
                    // Stores the version that was current at encryption time, so later decryption
                    // still uses the same key after the profile's current version moves on.
                    _keyVersion = _userProfile.CurrentKeyVersion;
                }
            }
        }

        /// <summary>
        /// Does nothing when the container is locked or not encrypted. Otherwise it decrypts with
        /// the stored version and marks the data as plain with 0.
        /// </summary>
        public void RemoveContentEncryption()
        {
            if (!IsLocked)
            {
                if (_keyVersion != 0)
                {
                    _contentRawData = new List<byte>(_userProfile.DecryptData(_contentRawData.ToArray(), false, _keyVersion));
                    _keyVersion = 0;                   
                }
            }
        }

        /// <summary>
        /// Returns early when locked, which keeps a locked checksum fixed. No event is raised when
        /// the recomputed value is unchanged.
        /// </summary>
        private void UpdateChecksum()
        {
            if (IsLocked) { return; }
            string newChecksum = GetFreshChecksum();

            if (newChecksum == _checksum) { return; }

            _checksum = newChecksum;
            OnPropertyChanged("Checksum");
        }

        /// <summary>
        /// Hashes the plain bytes, decrypting first when the key version is nonzero, so the result
        /// does not depend on the encryption state.
        /// </summary>
        private string GetFreshChecksum()
        {
            string newChecksum;
            if (_keyVersion == 0)
            { newChecksum = _ccp.Sha256Hash(_contentRawData.ToArray()); }
            else
            {
                List<byte> decryptedContent = new List<byte>(_userProfile.DecryptData(_contentRawData.ToArray(), false, _keyVersion));
                newChecksum = _ccp.Sha256Hash(decryptedContent.ToArray());
            }
            return newChecksum;
        }

        /// <summary>
        /// Signs the plain bytes as well, and then takes the timestamp from the date-time provider.
        /// </summary>
        private void Sign()
        {
            if (!IsLocked)
            {
                if (_userProfile != null)
                {
                    if (_keyVersion == 0)
                    { _signature = _userProfile.SignData(_contentRawData.ToArray()); }
                    else
                    {
                        List<byte> decryptedContent = new List<byte>(_userProfile.DecryptData(_contentRawData.ToArray(), false, _keyVersion));
                        _signature = _userProfile.SignData(decryptedContent.ToArray());
                    }
                    _signDateTime = _dtp.GetUtcNow();
                    OnPropertyChanged("Signature");
                    OnPropertyChanged("SignDateTime");
                }
            }
            else
            { throw new InvalidOperationException("Locked"); }
        }

        /// <summary>
        /// Both providers are required. The checksum and signature are refreshed just before
        /// locking so the frozen values match the current bytes. Calling it on a container that is
        /// already locked returns true without signing again.
        /// </summary>
        public bool Lock()
        {
            if (_ccp!=null && _userProfile != null)
            {
                if (!IsLocked)
                {
                    UpdateChecksum();
                    Sign();
                    _isLocked = true;
                    OnPropertyChanged("IsLocked");
                }
                return IsLocked;
            }
            else
            { throw new InvalidOperationException(); }
        }

        /// <summary>
        /// Recomputes the hash of the current bytes and compares it with the stored checksum.
        /// Locked containers can be checked too.
        /// </summary>
        public bool VerifyChecksum()
        {
            string newChecksum = GetFreshChecksum();
            return (Checksum == newChecksum);
        }

        /// <summary>
        /// If the content signature check returns false, the result is SignatureFail, and if it
        /// throws, for example because Signature is null, the result is SignatureError. For the
        /// authority check, a throw gives AuthSignatureError and a false result gives
        /// AuthSignatureFail. Decryption runs outside the try block, so a failure there propagates
        /// to the caller.
        /// </summary>
        public RsaVerificationOutcome VerifySignature()
        {
            List<byte> content;

            if (_keyVersion == 0)
            { content = _contentRawData; }
            else
            { content = new List<byte>(_userProfile.DecryptData(_contentRawData.ToArray(), false, _keyVersion)); }

            try
            {
                if (_ccp.RsaVerifySignature(
                    content.ToArray(), 
                    Signature.PublicKey,
                    Signature.Signature))
                {
                    try
                    {
                        // Passes the signer's public key to the provider together with the
                        // authority public key, the authority signature, the user name and the
                        // device stored with the signature.
                        if (_ccp.RsaVerifyPublicKey(Signature.PublicKey,
                            Signature.AuthorityPublicKey,
                            Signature.AuthoritySignature,
                            Signature.UserName,
                            Signature.Device))
                        {
                            return RsaVerificationOutcome.Verified;
                        }
                        else
                        {
                            return RsaVerificationOutcome.AuthSignatureFail;
                        }
                    }
                    catch
                    {
                        // This inner catch handles any exception from the authority check, so such
                        // an exception never reaches the outer SignatureError handler.
                        return RsaVerificationOutcome.AuthSignatureError;
                    }
                }
            }
            catch (Exception)
            {
                return RsaVerificationOutcome.SignatureError;
            }
            return RsaVerificationOutcome.SignatureFail;
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
