using System;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp
{
	/// <summary>
	/// FpRsaSignature represents a single digital signature entry in the file's signature record.
	/// </summary>
	[DataContract]
	[KnownType(typeof(FpDateTime))]
	public sealed class FpRsaSignature : IFpRsaSignature
	{
		/// <summary>
		/// The setters enforce these limits through FpLib.ValidateString, and the MaxLength getters
		/// report the same values.
		/// </summary>
		public const int USERNAME_MAX_LENGTH = 75;

		public const int DEVICE_MAX_LENGTH = 50;

		public const int AUTHORITY_KEY_IDENTIFIER_MAX_LENGTH = 100;

		/// <summary>
		/// These fields have no initializer, so the parameterless constructor leaves UserName,
		/// Device and AuthorityKeyIdentifier null, unlike FpProperty, which starts them empty.
		/// </summary>
		private string _userName;

		private string _device;

		private string _authorityKeyIdentifier;

		#region CONSTRUCTORS

		/// <summary>
		/// Constructor
		/// </summary>
		public FpRsaSignature()
		{
		}

		/// <summary>
		/// Construct with all params. Throws ArgumentException for validation failures.
		/// </summary>
		/// <param name="userName">User name</param>
		/// <param name="device">Device name</param>
		/// <param name="signatureDateTime">Signature time</param>
		public FpRsaSignature(string userName, string device, IFpDateTime signatureDateTime, 
			byte[] signature, byte[] publicKey, byte[] authoritySignature, byte[] authorityPublicKey,
			string authorityKeyIdentifier)
		{
			// Assigning through the properties runs the length checks, so an over-long string
			// throws from the constructor.
			this.UserName = userName;
			this.Device = device;
			// The date and the four byte arrays are stored as given, with no check.
			this.SignatureDateTime = signatureDateTime;
			this.Signature = signature;
			this.PublicKey = publicKey;
			this.AuthoritySignature = authoritySignature;
			this.AuthorityPublicKey = authorityPublicKey;
			this.AuthorityKeyIdentifier = authorityKeyIdentifier;

		}

		#endregion

		#region PUBLIC METHODS

		/// <summary>
		/// UserName string
		/// </summary>
		[DataMember]
		public string UserName
		{
			get { return _userName; }
			set { _userName = FpLib.ValidateString(value, 0, USERNAME_MAX_LENGTH, false, "UserName"); }
		}
		/// <summary>
		/// max-length of UserName
		/// </summary>
		[IgnoreDataMember]
		public int UserNameMaxLength
		{
			get { return USERNAME_MAX_LENGTH; }
		}


		/// <summary>
		/// Device name string
		/// </summary>
		[DataMember]
		public string Device
		{
			get { return _device; }
			set { _device = FpLib.ValidateString(value, 0, DEVICE_MAX_LENGTH, false, "Device"); }
		}
		/// <summary>
		/// max-length of Device
		/// </summary>
		[IgnoreDataMember]
		public int DeviceMaxLength
		{
			get { return DEVICE_MAX_LENGTH; }
		}

		/// <summary>
		/// IFpDateTime
		/// </summary>
		[DataMember]
		public IFpDateTime SignatureDateTime { get; set; }

        /// <summary>
        /// AuthorityKeyIdentifier is a property of X.509 certificates, and we are saving it as part of the public key
        /// that is then stored with the signature.
        /// AKI can be one of keyIdentifier, authorityCertIssuer or authorityCertSerialNumber
        /// The end result of the AKI will be a string representation of one of the three identifiers, formatted as:
        /// Key=&lt;key identifier&gt;
        /// or
        /// Issuer=&lt;issuer name&gt;/Sn=&lt;serial number&gt;
        /// This is never sent encrypted.
        /// </summary>
        [DataMember]
		public string AuthorityKeyIdentifier
		{
			get { return _authorityKeyIdentifier; }
			set { _authorityKeyIdentifier = FpLib.ValidateString(value, 0, AUTHORITY_KEY_IDENTIFIER_MAX_LENGTH,
					false, "AuthorityKeyIdentifier"); }
		}
		/// <summary>
		/// max-length of AuthorityKeyIdentifier
		/// </summary>
		[IgnoreDataMember]
		public int AuthorityKeyIdentifierMaxLength
		{
			get { return AUTHORITY_KEY_IDENTIFIER_MAX_LENGTH; }
		}

		/// <summary>
		/// Signature bytes of PKCS#7 signed message
		/// </summary>
		[DataMember]
		public byte[] Signature { get; set; }

		/// <summary>
		/// PKCS#7 embedded public key collection
		/// </summary>
		[DataMember]
		public byte[] PublicKey { get; set; }

		/// <summary>
		/// PKCS#7 embedded/embedding collection signature
		/// </summary>
		[DataMember]
		public byte[] AuthoritySignature { get; set; }

		/// <summary>
		/// PKCS#7 embedded/embedding collection public key containing all root and sub certificates
		/// </summary>
		[DataMember]
		public byte[] AuthorityPublicKey { get; set; }


		#endregion
	}
}
