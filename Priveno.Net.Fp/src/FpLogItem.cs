/*
 * Represents one log entry recording when, where, by whom and what happened, as a data contract
 * that normalizes its input on assignment. Most string setters cut the value with
 * FpLib.TruncateString to a per-field limit and turn a null result into an empty string. Both date
 * setters raise anything before 1900-01-01 to that date in UTC. An item can be flattened to
 * pipe-terminated text or copied into a DtoLogItem, and items sort by log time, then by LogId.
 * KnownType lets the serializer handle FpDateTime instances behind the IFpDateTime members.
 */
namespace Priveno.Net.Fp
{
	using System;
	using System.Text;
	using System.Runtime.Serialization;

	[DataContract]
	[KnownType(typeof(FpDateTime))]
	public class FpLogItem : FpBase, IFpLogItem, IComparable
	{
		private EntryType _entryType;

		/// <summary>
		/// Each limit is applied by its property setter, except SYS_KEY_MAX_LENGTH, which is only
		/// reported through SysKeyMaxLength. The limits are also exposed as read-only properties
		/// that are excluded from the contract.
		/// </summary>
		public const int SYS_KEY_MAX_LENGTH = 50;
		public const int USER_ID_MAX_LENGTH = 50;
		public const int DEVICE_ID_MAX_LENGTH = 50;
		public const int LOG_TEXT_MAX_LENGTH = 255;
		public const int CODE_POS_MAX_LENGTH = 80;
		public const int APP_NAME_MAX_LENGTH = 10;
		public const int APP_BUILD_MAX_LENGTH = 15;
		public const int FLAG_NAME_MAX_LENGTH = 10;
		public const int FLAG_VALUE_MAX_LENGTH = 50;
		public const int HMAC256_MAX_LENGTH = 50;

		/// <summary>
		/// Starts at the same 1900-01-01 UTC floor the setters enforce, and the strings start
		/// empty, so a default-constructed item already matches what the setters would produce.
		/// </summary>
		private IFpDateTime _logDateTime = new FpDateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		private string _userId = "";
		private string _deviceId = "";
		private string _logText = "";
		private string _codePos = "";
		private string _appName = "";
		private string _appBuild = "";
		private string _flagName = "";
		private string _flagValue = "";
		private string _hmac256 = "";
		private IFpDateTime _locDateTime = new FpDateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		private string _sysKey = "";

		/// <summary>
		/// Assigns through the property setters so truncation and date clamping apply. Hmac256
		/// stays empty and KeyVersion stays 0. A null logDateTime or locDateTime throws, because
		/// the setters read value.DateTime.
		/// </summary>
		public FpLogItem(string sysKey, decimal logId, IFpDateTime logDateTime, double lat, double lon, IFpDateTime locDateTime, string userId, string deviceId, string logText, string codePos, EntryType entryType, string appName, string appBuild, decimal containerId, string flagName, string flagValue)
		{
			this.SysKey = sysKey;
			this.LogId = logId;
			this.LogDateTime = logDateTime;
			this.Lat = lat;
			this.Lon = lon;
			this.LocDateTime = locDateTime;
			this.UserId = userId;
			this.DeviceId = deviceId;
			this.LogText = logText;
			this.CodePos = codePos;
			this.EntryType = entryType;
			this.AppName = appName;
			this.AppBuild = appBuild;
			this.ContainerId = containerId;
			this.FlagName = flagName;
			this.FlagValue = flagValue;
		}

		/// <summary>
		/// Same as the constructor above, with the hash string, capped at 50, and the key version
		/// also set.
		/// </summary>
		public FpLogItem(string sysKey, decimal logId, IFpDateTime logDateTime, double lat, double lon, IFpDateTime locDateTime, string userId, string deviceId, string logText, string codePos, EntryType entryType, string appName, string appBuild, decimal containerId, string flagName, string flagValue, string hmac256, int keyVersion)
		{
			this.SysKey = sysKey;
			this.LogId = logId;
			this.LogDateTime = logDateTime;
			this.Lat = lat;
			this.Lon = lon;
			this.LocDateTime = locDateTime;
			this.UserId = userId;
			this.DeviceId = deviceId;
			this.LogText = logText;
			this.CodePos = codePos;
			this.EntryType = entryType;
			this.AppName = appName;
			this.AppBuild = appBuild;
			this.ContainerId = containerId;
			this.FlagName = flagName;
			this.FlagValue = flagValue;
			this.Hmac256 = hmac256;
			this.KeyVersion = keyVersion;
		}

		/// <summary>
		/// Leaves every field at its initializer: empty strings and 1900-01-01 UTC dates.
		/// </summary>
		public FpLogItem()
		{
		}

		[DataMember]
		public decimal LogId { get; set; }

		[DataMember]
		public IFpDateTime LogDateTime
		{
			get
			{
				return _logDateTime;
			}
			set
			{
				// DateTime comparison looks only at ticks, not Kind. For example,
				// DateTime.MinValue or a local 1899-12-31 23:00 is replaced by 1900-01-01 00:00
				// UTC, while 1900-01-01 00:00 in any kind is kept as passed.
				if (value.DateTime < new DateTime(1900, 1, 1))
				{
					//Cannot insert minvalue into database (as MinValue may have come from another system in a different time zone)
					value = new FpDateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
				}

				_logDateTime = value;
			}
		}

		[DataMember]
		public double Lat { get; set; }

		[DataMember]
		public double Lon { get; set; }

		[DataMember]
		public IFpDateTime LocDateTime
		{
			get
			{
				return _locDateTime;
			}
			set
			{
				// Same floor as LogDateTime, applied independently.
				if (value.DateTime < new DateTime(1900, 1, 1))
				{
					//Cannot insert minvalue into database (as MinValue may have come from another system in a different time zone)
					value = new FpDateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
				}

				_locDateTime = value;
			}
		}

		[DataMember]
		public string UserId
		{
			get
			{
				return _userId;
			}
			set
			{
				// The 50 limit is passed to FpLib.TruncateString, and a null result is stored as
				// an empty string, so the getter never returns null.
				_userId = FpLib.TruncateString(value, USER_ID_MAX_LENGTH) ?? "";
			}
		}

		/// <summary>
		/// Lets callers check input against the limit before assigning, since the setter shortens
		/// silently.
		/// </summary>
		[IgnoreDataMember]
		public int UserIdMaxLength
		{
			get
			{
				return USER_ID_MAX_LENGTH;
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
				_deviceId = FpLib.TruncateString(value, DEVICE_ID_MAX_LENGTH) ?? "";
			}
		}

		[IgnoreDataMember]
		public int DeviceIdMaxLength
		{
			get
			{
				return DEVICE_ID_MAX_LENGTH;
			}
		}

		[DataMember]
		public string LogText
		{
			get
			{
				return _logText;
			}
			set
			{
				_logText = FpLib.TruncateString(value, LOG_TEXT_MAX_LENGTH) ?? "";
			}
		}

		[IgnoreDataMember]
		public int LogTextMaxLength
		{
			get
			{
				return LOG_TEXT_MAX_LENGTH;
			}
		}

		[DataMember]
		public string CodePos
		{
			get
			{
				return _codePos;
			}
			set
			{
				_codePos = FpLib.TruncateString(value, CODE_POS_MAX_LENGTH) ?? "";
			}
		}

		[IgnoreDataMember]
		public int CodePosMaxLength
		{
			get
			{
				return CODE_POS_MAX_LENGTH;
			}
		}

		[DataMember]
		public string SysKey
		{
			get
			{
				return _sysKey;
			}
			set
			{
				// Stored unchanged: no truncation, and null is kept.
				_sysKey = value;
			}
		}

		[IgnoreDataMember]
		public int SysKeyMaxLength
		{
			get
			{
				return SYS_KEY_MAX_LENGTH;
			}
		}

		[DataMember]
		public EntryType EntryType
		{
			get
			{
				return _entryType;
			}
			set
			{
				_entryType = value;
			}
		}

		[DataMember]
		public string AppName
		{
			get
			{
				return _appName;
			}
			set
			{
				_appName = FpLib.TruncateString(value, APP_NAME_MAX_LENGTH) ?? "";
			}
		}

		[IgnoreDataMember]
		public int AppNameMaxLength
		{
			get
			{
				return APP_NAME_MAX_LENGTH;
			}
		}

		[DataMember]
		public string AppBuild
		{
			get
			{
				return _appBuild;
			}
			set
			{
				_appBuild = FpLib.TruncateString(value, APP_BUILD_MAX_LENGTH) ?? "";
			}
		}

		[IgnoreDataMember]
		public int AppBuildMaxLength
		{
			get
			{
				return APP_BUILD_MAX_LENGTH;
			}
		}

		[DataMember]
		public decimal ContainerId { get; set; }

		[DataMember]
		public string FlagName
		{
			get
			{
				return _flagName;
			}
			set
			{
				_flagName = FpLib.TruncateString(value, FLAG_NAME_MAX_LENGTH) ?? "";
			}
		}

		[IgnoreDataMember]
		public int FlagNameMaxLength
		{
			get
			{
				return FLAG_NAME_MAX_LENGTH;
			}
		}

		[DataMember]
		public string FlagValue
		{
			get
			{
				return _flagValue;
			}
			set
			{
				_flagValue = FpLib.TruncateString(value, FLAG_VALUE_MAX_LENGTH) ?? "";
			}
		}

		[IgnoreDataMember]
		public int FlagValueMaxLength
		{
			get
			{
				return FLAG_VALUE_MAX_LENGTH;
			}
		}

		[DataMember]
		public string Hmac256
		{
			get
			{
				return _hmac256;
			}
			set
			{
				// Capped at 50 like the other strings. It is written only by the longer
				// constructor or by direct assignment.
				_hmac256 = FpLib.TruncateString(value, HMAC256_MAX_LENGTH) ?? "";
			}
		}

		[IgnoreDataMember]
		public int HashDigestMaxLength
		{
			get
			{
				return HMAC256_MAX_LENGTH;
			}
		}

		[DataMember]
		public int KeyVersion { get; set; }

		/// <summary>
		/// Joins the fields in a fixed order, each followed by "|", including the last. The two
		/// dates are written through DateTimeString and are skipped when null. EntryType is written
		/// as its enum name.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			if (this.LogDateTime != null)
				sb.Append(this.LogDateTime.DateTimeString + "|");
			sb.Append(this.UserId + "|");
			sb.Append(this.DeviceId + "|");
			sb.Append(this.LogText + "|");
			sb.Append(this.CodePos + "|");
			sb.Append(this.EntryType.ToString() + "|");
			sb.Append(this.AppName + "|");
			sb.Append(this.AppBuild + "|");
			// Zero-padded to a fixed width, so 42 prints as a long run of zeros ending in 42.
			sb.Append(this.ContainerId.ToString("0000000000000000000000000000") + "|");
			sb.Append(this.FlagName + "|");
			sb.Append(this.FlagValue + "|");
			// Three integer digits and eight decimals: 51.5 gives "051.50000000" and -0.12 gives
			// "-000.12000000".
			sb.Append(this.Lat.ToString("000.00000000") + "|");
			sb.Append(this.Lon.ToString("000.00000000") + "|");
			if (this.LocDateTime != null)
				sb.Append(this.LocDateTime.DateTimeString + "|");
			return sb.ToString();
		}

		/// <summary>
		/// Flattens for transfer: EntryType becomes its name string and both dates are unwrapped to
		/// plain DateTime values, so a null date would throw here.
		/// </summary>
		public DtoLogItem ToDtoLogItem()
		{
			return new DtoLogItem()
			{
				AppBuild = this.AppBuild,
				AppName = this.AppName,
				CodePos = this.CodePos,
				ContainerId = this.ContainerId,
				DeviceId = this.DeviceId,
				EntryType = this.EntryType.ToString(),
				FlagName = this.FlagName,
				FlagValue = this.FlagValue,
				Hmac256 = this.Hmac256,
				KeyVersion = this.KeyVersion,
				Lat = this.Lat,
				LocDateTime = this.LocDateTime.DateTime,
				LogDateTime = this.LogDateTime.DateTime,
				LogId = this.LogId,
				LogText = this.LogText,
				Lon = this.Lon,
				SysKey = this.SysKey,
				UserId = this.UserId
			};
		}


		/// <summary>
		/// Null sorts before this item. Otherwise the order is LogDateTime.DateTime, then LogId as
		/// a tiebreak: with equal times, LogId 5 against 7 gives -1. Equal time and id give 0. Any
		/// object that is not an FpLogItem throws ArgumentException.
		/// </summary>
		public int CompareTo(Object obj)
		{
			if (obj == null)
				return 1;

			FpLogItem otherLogItem = obj as FpLogItem;
			if (otherLogItem != null)
			{
				if (this.LogDateTime.DateTime < otherLogItem.LogDateTime.DateTime)
					return -1;
				else if (this.LogDateTime.DateTime > otherLogItem.LogDateTime.DateTime)
					return 1;
				else if (this.LogId < otherLogItem.LogId)
					return -1;
				else if (this.LogId > otherLogItem.LogId)
					return 1;
				else
					return 0;
			}
			else
				throw new ArgumentException("Object is not a FpFieldTypeDef");

		}
	}
}
