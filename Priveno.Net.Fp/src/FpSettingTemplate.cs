/*
 * Describes one setting, and its name, description and value-length limit pass through FpLib
 * validation on every assignment. The constructor assigns through those same properties, so its
 * arguments are checked as well. The constants expose the limits both directly and through
 * read-only properties that are not serialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp
{
	/// <summary>
	/// Describes one setting: its type, name, default value and the presets it may take.
	/// </summary>
	[DataContract]
	[Serializable]
	public sealed class FpSettingTemplate : FpBase, IFpSettingTemplate
	{
		public const int SETTING_NAME_MAX_LENGTH = 50;
		public const int SETTING_DESCRIPTION_MAX_LENGTH = 200;
		public const int SETTING_VALUE_MAX_LENGTH_MAX = 5000;

		/// <summary>
		/// These initial values hold for objects built with new; DataContractSerializer runs
		/// neither constructors nor field initializers.
		/// </summary>
		private string _settingName = string.Empty;
		private string _settingDescription = string.Empty;
		private int _settingValueMaxLength = SETTING_VALUE_MAX_LENGTH_MAX;

		public FpSettingTemplate() { }

		public FpSettingTemplate(SettingType settingType, string settingName, int settingValueMaxLength,
			string settingValueDefault = "", string settingDescription = "", string[] settingPresets = null)
		{
			this.SettingType = settingType;
			this.SettingName = settingName;
			// Goes through the property, so the value must lie between 0 and
			// SETTING_VALUE_MAX_LENGTH_MAX.
			this.SettingValueMaxLength = settingValueMaxLength;
			this.SettingValueDefault = settingValueDefault;
			this.SettingDescription = settingDescription;
			// A null preset array gives an empty list, and any other array is copied into a new
			// list.
			this.SettingPresets = settingPresets == null ? new List<string>() : settingPresets.ToList();
		}

		[DataMember]
		public SettingType SettingType { get; set; }

		[DataMember]
		public string SettingName
		{
			get { return _settingName; }
			// Validated against a length range of 0 to 50 characters.
			set { _settingName = FpLib.ValidateString(value, 0, SETTING_NAME_MAX_LENGTH, false, "SettingName"); }
		}

		[IgnoreDataMember]
		public int SettingNameMaxLength
		{
			get { return SETTING_NAME_MAX_LENGTH; }
		}

		[DataMember]
		public string SettingDescription
		{
			get { return _settingDescription; }
			// A null description is turned into an empty string before validation.
			set { _settingDescription = FpLib.ValidateString(value ?? string.Empty, 0, SETTING_DESCRIPTION_MAX_LENGTH, false, "SettingDescription"); }
		}

		[IgnoreDataMember]
		public int SettingDescriptionMaxLength
		{
			get { return SETTING_DESCRIPTION_MAX_LENGTH; }
		}

		[DataMember]
		public int SettingValueMaxLength
		{
			get { return _settingValueMaxLength; }
			// The accepted range is 0 to 5000.
			set { _settingValueMaxLength = FpLib.ValidateInt(value, 0, SETTING_VALUE_MAX_LENGTH_MAX, "SettingValueMaxLength"); }
		}

		[IgnoreDataMember]
		public int SettingValueMaxLengthMax
		{
			get { return SETTING_VALUE_MAX_LENGTH_MAX; }
		}

		[DataMember]
		public string SettingValueDefault { get; set; }

		[DataMember]
		public bool IsMandatory { get; set; }

		/// <summary>
		/// A template deserialized with no SettingPresets member keeps null here, because
		/// DataContractSerializer skips this initializer.
		/// </summary>
		[DataMember]
		public List<string> SettingPresets { get; set; } = new List<string>();
	}
}
