/*
 * Wraps serialized content with the name of its serialization format, a type name, an action and a
 * hash digest, as a data contract. Each setter routes its value through FpLib.ValidateString with
 * a minimum length of 0, a per-field maximum, false and the property name. Because the constructor
 * assigns through those setters, the same checks run at construction, in parameter order. The
 * MaxLength properties expose each limit to callers and stay out of the contract.
 */
namespace Priveno.Net.Fp
{
	using System;
	using System.Runtime.Serialization;

	//ATTENTION: When passing an FpPayload between parties, all arguments must be validated against valid values to ensure that
	//the payload has NOT been tampered with while in transit.

	[DataContract]
	public class FpPayload : FpBase, IFpPayload
	{
		/// <summary>
		/// Content allows up to 1,000,000 characters, while every descriptor field is limited to
		/// 50.
		/// </summary>
		public const int CONTENT_MAX_LENGTH = 1000000;
		public const int SERIALIZATION_TYPE_MAX_LENGTH = 50;
		public const int TYPE_NAME_MAX_LENGTH = 50;
		public const int ACTION_MAX_LENGTH = 50;
		public const int HASH_DIGEST_MAX_LENGTH = 50;

		private string _content;
		private string _serializationType;
		private string _typeName;
		private string _action;
		private string _hashDigest;

		public FpPayload(string content, string serializationType, string typeName, string action, string hashDigest)
		{
			this.Content = content;
			this.SerializationType = serializationType;
			this.TypeName = typeName;
			this.Action = action;
			this.HashDigest = hashDigest;
		}

		[DataMember]
		public string Content
		{
			get
			{
				return _content;
			}
			set
			{
				// The last argument is the property's own name; keep it in step if a field is
				// renamed or added.
				_content = FpLib.ValidateString(value, 0, CONTENT_MAX_LENGTH, false, "Content");
			}
		}

		[IgnoreDataMember]
		public int ContentMaxLength
		{
			get
			{
				return CONTENT_MAX_LENGTH;
			}
		}

		[DataMember]
		public string SerializationType
		{
			get
			{
				return _serializationType;
			}
			set
			{
				_serializationType = FpLib.ValidateString(value, 0, SERIALIZATION_TYPE_MAX_LENGTH, false, "SerializationType");
			}
		}

		[IgnoreDataMember]
		public int SerializationTypeMaxLength
		{
			get
			{
				return SERIALIZATION_TYPE_MAX_LENGTH;
			}
		}

		[DataMember]
		public string TypeName
		{
			get
			{
				return _typeName;
			}
			set
			{
				_typeName = FpLib.ValidateString(value, 0, TYPE_NAME_MAX_LENGTH, false, "TypeName");
			}
		}

		[IgnoreDataMember]
		public int TypeNameMaxLength
		{
			get
			{
				return TYPE_NAME_MAX_LENGTH;
			}
		}

		[DataMember]
		public string Action
		{
			get
			{
				return _action;
			}
			set
			{
				_action = FpLib.ValidateString(value, 0, ACTION_MAX_LENGTH, false, "Action");
			}
		}

		[IgnoreDataMember]
		public int ActionMaxLength
		{
			get
			{
				return ACTION_MAX_LENGTH;
			}
		}

		[DataMember]
		public string HashDigest
		{
			get
			{
				return _hashDigest;
			}
			set
			{
				// The digest has its own 50 limit, independent of Content's size, so a longer
				// digest format needs this constant changed.
				_hashDigest = FpLib.ValidateString(value, 0, HASH_DIGEST_MAX_LENGTH, false, "HashDigest");
			}
		}

		[IgnoreDataMember]
		public int HashDigestMaxLength
		{
			get
			{
				return HASH_DIGEST_MAX_LENGTH;
			}
		}
	}
}
