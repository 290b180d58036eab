/*
 * Describes one kind of form field: its description, default width and height in pixels, a
 * maximum-length range, flags for preset, media and read-only behavior, and a list of custom
 * setting templates. Each validated setter passes the value to an FpLib helper with bounds from
 * the constants, stores the result and raises PropertyChanged. The lower bound for
 * DefaultMaxLength is the current MaxLengthMin, so MaxLengthMin has to be assigned first. The
 * constructors assign it first, and the data contract orders the two members the same way.
 * Instances sort by description, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp {
	/// <summary>
	/// The KnownType entries let the data contract serializer resolve the concrete template types
	/// behind the interface-typed CustomSettingsTemplates list.
	/// </summary>
	[DataContract]
	[KnownType(typeof(List<FpSettingTemplate>))]
	[KnownType(typeof(FpSettingTemplate))]
	[KnownType(typeof(FpFieldTypeDef))]
	[Serializable]
	public sealed class FpFieldTypeDef : FpBase, IComparable, IFpFieldTypeDef, IFpExportFieldTypeDef, INotifyPropertyChanged {
		/// <summary>
		/// These limits are also exposed through read-only instance properties, so callers holding
		/// only the interface can read the bounds the setters apply.
		/// </summary>
		public const int FIELD_TYPE_DESC_MAX_LENGTH = 50;
		public const int DEFAULT_WIDTH_PX_MAX = 5000;
		public const int DEFAULT_WIDTH_PX_MIN = 0;
		public const int DEFAULT_HEIGHT_PX_MAX = 5000;
		public const int DEFAULT_HEIGHT_PX_MIN = 0;
		public const int DEFAULT_MAX_LENGTH_MAX = 200000;

		string _fieldTypeDesc = "New Data Type";
		int _defaultWidthPx = 200;
		int _defaultHeightPx = 50;
		int _defaultMaxLength = 50;
		int _maxLengthMin = 1;
		bool _isPresetSupported = false;
		bool _isMediaType = false;
		bool _isMediaEmbeddedType = false;
		/// <summary>
		/// Stays null until CustomSettingsTemplates is first read or a constructor that takes a
		/// list supplies one.
		/// </summary>
		List<IFpSettingTemplate> _customSettingsTemplates;
		bool _isAlwaysReadOnly = false;

		public event PropertyChangedEventHandler PropertyChanged;

		public FpFieldTypeDef() { }

		/// <summary>
		/// Every argument goes through its property setter, so each value is validated exactly as a
		/// later assignment would be.
		/// </summary>
		public FpFieldTypeDef(string fieldTypeDesc, int defaultWidthPx, int defaultHeightPx, int maxLengthMin, int defaultMaxLength, bool isPresetSupported, bool isMediaType, bool isMediaEmbeddedType)
		{
			FieldTypeDesc = fieldTypeDesc;
			DefaultWidthPx = defaultWidthPx;
			DefaultHeightPx = defaultHeightPx;
			MaxLengthMin = maxLengthMin;
			DefaultMaxLength = defaultMaxLength;
			IsPresetSupported = isPresetSupported;
			IsMediaType = isMediaType;
			IsMediaEmbeddedType = isMediaEmbeddedType;
		}

		/// <summary>
		/// The template list is stored as the caller's reference, with no validation and no
		/// PropertyChanged event.
		/// </summary>
		public FpFieldTypeDef(string fieldTypeDesc, int defaultWidthPx, int defaultHeightPx, int maxLengthMin, int defaultMaxLength, bool isPresetSupported, bool isMediaType, bool isMediaEmbeddedType, List<IFpSettingTemplate> customSettingsTemplates)
		{
			FieldTypeDesc = fieldTypeDesc;
			DefaultWidthPx = defaultWidthPx;
			DefaultHeightPx = defaultHeightPx;
			MaxLengthMin = maxLengthMin;
			DefaultMaxLength = defaultMaxLength;
			IsPresetSupported = isPresetSupported;
			IsMediaType = isMediaType;
			IsMediaEmbeddedType = isMediaEmbeddedType;
			_customSettingsTemplates = customSettingsTemplates;
		}

		public FpFieldTypeDef(string fieldTypeDesc, int defaultWidthPx, int defaultHeightPx, int maxLengthMin, int defaultMaxLength, bool isPresetSupported, bool isMediaType, bool isMediaEmbeddedType, List<IFpSettingTemplate> customSettingsTemplates, bool isAlwaysReadonly)
		{
			FieldTypeDesc = fieldTypeDesc;
			DefaultWidthPx = defaultWidthPx;
			DefaultHeightPx = defaultHeightPx;
			MaxLengthMin = maxLengthMin;
			DefaultMaxLength = defaultMaxLength;
			IsPresetSupported = isPresetSupported;
			IsMediaType = isMediaType;
			IsMediaEmbeddedType = isMediaEmbeddedType;
			_customSettingsTemplates = customSettingsTemplates;
			IsAlwaysReadOnly = isAlwaysReadonly;
		}

		[DataMember]
		public string FieldTypeDesc {
			get {
				return _fieldTypeDesc;
			}
			set {
				// The description must be between 1 and FIELD_TYPE_DESC_MAX_LENGTH characters.
				_fieldTypeDesc = FpLib.ValidateString(value, 1, FIELD_TYPE_DESC_MAX_LENGTH, false, "FieldTypeDesc");
				OnPropertyChanged("FieldTypeDesc");
			}
		}

		public int FieldTypeDescMaxLength => FIELD_TYPE_DESC_MAX_LENGTH;

		[DataMember]
		public int DefaultWidthPx {
			get {
				return _defaultWidthPx;
			}
			set {
				_defaultWidthPx = FpLib.ValidateInt(value, DEFAULT_WIDTH_PX_MIN, DEFAULT_WIDTH_PX_MAX, "DefaultWidthPx");
				OnPropertyChanged("DefaultWidthPx");
			}
		}

		public int DefaultWidthPxMax => DEFAULT_WIDTH_PX_MAX;

		public int DefaultWidthPxMin => DEFAULT_WIDTH_PX_MIN;

		[DataMember]
		public int DefaultHeightPx {
			get {
				return _defaultHeightPx;
			}
			set {
				_defaultHeightPx = FpLib.ValidateInt(value, DEFAULT_HEIGHT_PX_MIN, DEFAULT_HEIGHT_PX_MAX, "DefaultHeightPx");
				OnPropertyChanged("DefaultHeightPx");
			}
		}

		public int DefaultHeightPxMax => DEFAULT_HEIGHT_PX_MAX;

		public int DefaultHeightPxMin => DEFAULT_HEIGHT_PX_MIN;

		/// <summary>
		/// Members without an Order are serialized first, then Order 1, then Order 2, so on
		/// deserialization MaxLengthMin is restored before DefaultMaxLength checks against it.
		/// </summary>
		[DataMember(Order = 1)]
		public int MaxLengthMin {
			get {
				return _maxLengthMin;
			}
			set {
				_maxLengthMin = FpLib.ValidateInt(value, 1, DEFAULT_MAX_LENGTH_MAX, "MaxLengthMin");
				OnPropertyChanged("MaxLengthMin");
			}
		}

		[DataMember(Order = 2)]
		public int DefaultMaxLength {
			get {
				return _defaultMaxLength;

			}
			set {
				// The lower bound is MaxLengthMin at assignment time, for example 10 gives a range
				// of 10 to 200000. A later change to MaxLengthMin does not re-check this value.
				_defaultMaxLength = FpLib.ValidateInt(value, MaxLengthMin, DEFAULT_MAX_LENGTH_MAX, "DefaultMaxLength");
				OnPropertyChanged("DefaultMaxLength");
			}
		}

		public int DefaultMaxLengthMax => DEFAULT_MAX_LENGTH_MAX;

		[DataMember]
		public bool IsPresetSupported {
			get {
				return _isPresetSupported;
			}
			set {
				_isPresetSupported = value;
				OnPropertyChanged("IsPresetSupported");
			}
		}

		[DataMember]
		public bool IsMediaType {
			get {
				return _isMediaType;
			}
			set {
				_isMediaType = value;
				OnPropertyChanged("IsMediaType");
			}
		}


		[DataMember]
		public bool IsMediaEmbeddedType {
			get {
				return _isMediaEmbeddedType;
			}
			set {
				_isMediaEmbeddedType = value;
				OnPropertyChanged("IsMediaEmbeddedType");
			}
		}

		[DataMember]
		public List<IFpSettingTemplate> CustomSettingsTemplates {
			get {
				// A null list is replaced by a new empty one on first read, so this getter never
				// returns null.
				return _customSettingsTemplates ?? (_customSettingsTemplates = new List<IFpSettingTemplate>());
			}
			set {
				_customSettingsTemplates = value;
				OnPropertyChanged("CustomSettingsTemplates");
			}
		}

		[DataMember]
		public bool IsAlwaysReadOnly {
			get {
				return _isAlwaysReadOnly;
			}
			set {
				_isAlwaysReadOnly = value;
				OnPropertyChanged("IsAlwaysReadOnly");
			}
		}

		#region IComparable Members
		/// <summary>
		/// A null argument sorts before this one, and any object that is not an FpFieldTypeDef
		/// throws ArgumentException. Otherwise descriptions are compared ordinally ignoring case,
		/// so "date" and "Date" compare as 0.
		/// </summary>
		public int CompareTo(object obj) {
			if(obj == null) return 1;

			var otherFieldTypeDef = obj as FpFieldTypeDef;
			if(otherFieldTypeDef != null) {
				return string.Compare(FieldTypeDesc, otherFieldTypeDef.FieldTypeDesc, StringComparison.OrdinalIgnoreCase);
			} else
				throw new ArgumentException();
		}
		#endregion

		/// <summary>
		/// The null-conditional call makes raising the event harmless when nothing has subscribed.
		/// </summary>
		void OnPropertyChanged(string propertyName) {
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
