/*
 * Holds one value per setting and forwards every descriptive property to the attached template.
 * These forwarded properties are not serialized and are read live from SettingTemplate on each
 * access. Sorting uses the template's name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp
{
	/// <summary>
	/// A setting's value; the rest of its description is read from its SettingTemplate.
	/// Sorted by SettingName.
	/// </summary>
	[DataContract]
	[Serializable]
	[KnownType(typeof(FpSettingTemplate))]
	public sealed class FpSetting : FpBase, IFpSetting, IComparable
	{
		public FpSetting() { }

		/// <summary>
		/// Starts with the template's default value.
		/// </summary>
		public FpSetting(IFpSettingTemplate settingTemplate)
		{
			this.SettingTemplate = settingTemplate;
			// The default is copied once here; a later change to the template's default leaves
			// SettingValue as it was.
			this.SettingValue = settingTemplate.SettingValueDefault;
		}

		[DataMember]
		public IFpSettingTemplate SettingTemplate { get; set; }

		[DataMember]
		public string SettingValue { get; set; }

		[DataMember]
		public string ParentName { get; set; }

		[DataMember]
		public decimal ParentId { get; set; }

		/// <summary>
		/// Each forwarded property reads SettingTemplate, so it throws NullReferenceException while
		/// the template is unset, as after the parameterless constructor.
		/// </summary>
		[IgnoreDataMember]
		public int SettingValueMaxLength => SettingTemplate.SettingValueMaxLength;

		[IgnoreDataMember]
		public string SettingValueDefault => SettingTemplate.SettingValueDefault;

		[IgnoreDataMember]
		public SettingType SettingType => SettingTemplate.SettingType;

		[IgnoreDataMember]
		public string SettingName => SettingTemplate.SettingName;

		[IgnoreDataMember]
		public string SettingDescription => SettingTemplate.SettingDescription;

		[IgnoreDataMember]
		public bool IsMandatory => SettingTemplate.IsMandatory;

		[IgnoreDataMember]
		public List<string> SettingPresets => SettingTemplate.SettingPresets;

		public int CompareTo(object obj)
		{
			// A null argument sorts before any setting.
			if (obj == null) return 1;

			IFpSetting compareObj = obj as IFpSetting;
			if (compareObj != null)
			{
				// The comparison ignores case: "alpha" and "Alpha" compare as 0. Math.Sign limits
				// the result to -1, 0 or 1.
				return Math.Sign(string.Compare(this.SettingName, compareObj.SettingName, StringComparison.OrdinalIgnoreCase));
			}
			else
			{
				// Any other type of object cannot be ordered against a setting.
				throw new ArgumentException();
			}
		}
	}
}
