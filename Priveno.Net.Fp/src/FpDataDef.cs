/*
 * Holds the definition of one data field: its names, length limit, default prompt, text, code and
 * value, keyboard and style choices, validation pattern and message, help text, preset list items,
 * and the per-type settings taken from a field type. Most string setters pass the value through
 * FpLib.ValidateString with a field-specific maximum from the constants below, store the result
 * and raise PropertyChanged. The one-argument constructor seeds MaxLength and one FpSetting per
 * template from the given field type, while the long constructor takes stored values and lists as
 * given. PostDeserialize refreshes list-type setting presets from the matching configured field
 * type, and CompareTo orders instances by DefName, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace Priveno.Net.Fp
{
	/// <summary>
	/// The KnownType entries let the data contract serializer resolve the concrete classes behind
	/// interface-typed members such as FieldTypeDef, DatatypeSpecificSettings and PresetDefs.
	/// </summary>
	[DataContract]
	[Serializable]
    [KnownType(typeof(FpListItem))]
    [KnownType(typeof(FpFieldTypeDef))]
    [KnownType(typeof(FpDataDef))]
    [KnownType(typeof(FpSetting))]
    public sealed class FpDataDef : FpBase, IFpDataDef, IFpExportDataDef, IComparable, INotifyPropertyChanged
    {
        /// <summary>
        /// These placeholder names stay in place when the parameterless or field-type constructor
        /// is used, since neither one assigns DefName or AltDefName.
        /// </summary>
        private string _defName = "[DefName]";
        private string _altDefName = "[AltDefName]";
        private string _importFieldName = "";
        private string _defaultPrompt = "";
        private string _defaultSubPrompt = "";
        private string _defaultTextValue = "";
        private string _defaultCode = "";
        /// <summary>
        /// The field-type constructor replaces this 50 with the type's DefaultMaxLength.
        /// </summary>
        private int _maxLength = MAX_LENGTH_DEFAULT;
        private double _defaultValue;
        private bool _isUserProperty;
        /// <summary>
        /// Null until assigned, and the parameterless constructor leaves it null; PostDeserialize
        /// reads its FieldTypeDesc, so it must be set before that call.
        /// </summary>
        private IFpFieldTypeDef _fieldTypeDef;
        /// <summary>
        /// The setter stores any list, null included, which is why GetDatatypeSpecificSetting and
        /// PostDeserialize both test for null first.
        /// </summary>
        private List<IFpSetting> _datatypeSpecificSettings;
        private TextStyle _defaultStyle;
        private KeyboardMode _keyboardMode;
        private string _regEx = "";
        private string _validateMsg = "";
        private string _helpText = "";
        /// <summary>
        /// The PresetDefs setter and AddPreset both refuse to let this list grow past
        /// PRESET_DEFS_MAX_COUNT items.
        /// </summary>
        private List<IFpListItem> _presetDefs;

        /// <summary>
        /// No constructor assigns these two, so they start at 0 and null and change only through
        /// their setters or deserialization.
        /// </summary>
        private decimal _formDefId;
        private SmartFieldSource? _smartFieldSource;

        /// <summary>
        /// These are the upper bounds the matching setters hand to FpLib.ValidateString or
        /// FpLib.ValidateInt, and the ...MaxLength properties return them again.
        /// </summary>
        public const int DEF_NAME_MAX_LENGTH = 100;
        public const int ALT_DEF_NAME_MAX_LENGTH = 100;
        public const int IMPORT_FIELD_NAME_MAX_LENGTH = 100;
        public const int MAX_LENGTH_MAX = 200000;
        public const int MAX_LENGTH_DEFAULT = 50; // Don't unnecessaril assume a large length for every field
        public const int DEFAULT_PROMPT_MAX_LENGTH = 4000;
        public const int DEFAULT_SUBPROMPT_MAX_LENGTH = 4000;
        public const int DEFAULT_TEXT_VALUE_MAX_LENGTH = 1000;
        public const int DEFAULT_CODE_MAX_LENGTH = 16;
        public const int DEFAULT_CASE_MAX_LENGTH = 8;
        public const int DEFAULT_STYLE_MAX_LENGTH = 8;
        public const int REG_EX_MAX_LENGTH = 150;
        public const int VALIDATE_MSG_MAX_LENGTH = 100;
        public const int HELP_TEXT_MAX_LENGTH = 4000;
        public const int PRESET_DEFS_MAX_COUNT = 1000;

        /// <summary>
        /// Event fired on property change
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;


        /***********************************************/
        // Empty cvonstructor for re-serialization
        public FpDataDef()
        {
            // Only the two lists are created here; every other member keeps its field initializer,
            // so DefName stays "[DefName]" and FieldTypeDef stays null.
            _presetDefs = new List<IFpListItem>();
            _datatypeSpecificSettings = new List<IFpSetting>();
        }

        // Constructor creates new FpDataDef object from FpFieldTypeDef object. This constructor automatically
        // creates FpSetting objects to go in the DatatypeSpecificSettings list.
        public FpDataDef(IFpFieldTypeDef fieldTypeDef)
        {
            // FieldTypeDef has to be set first because the next line reads DefaultMaxLength back
            // through it; that value then goes to FpLib.ValidateInt with the bounds 1 and
            // MAX_LENGTH_MAX.
            FieldTypeDef = fieldTypeDef;
            MaxLength = FieldTypeDef.DefaultMaxLength;
            _presetDefs = new List<IFpListItem>();

            // Create datatype-specific settings
            _datatypeSpecificSettings = new List<IFpSetting>();
            // Each template becomes its own FpSetting, in template order, so a type with three
            // templates yields three settings.
            foreach (IFpSettingTemplate fieldTypeDefSetting in fieldTypeDef.CustomSettingsTemplates)
            {
                FpSetting datatypeSpecificSetting = new FpSetting(fieldTypeDefSetting);
                _datatypeSpecificSettings.Add(datatypeSpecificSetting);
            }
        }

        // This large constructor is used when loading an existing FpDataDef from the database.
        public FpDataDef(FpFieldTypeDef fieldTypeDef, 
            string defName, string altDefName, int maxLength, string defaultPrompt, 
            string defaultTextValue, string defaultCode, 
            double defaultValue, KeyboardMode keyboardMode, TextStyle defaultStyle, 
            string regEx, string validateMsg, string helpText, bool isUserProperty, 
            List<IFpListItem> presetDefs, List<IFpSetting> datatypeSpecificSettings)
        {
            // Going through the setters gives each string its FpLib.ValidateString call. No
            // handler can be attached yet, so the change events raised here reach no one.
            // ImportFieldName, DefaultSubPrompt, FormDefId and SmartFieldSource are not parameters
            // and keep their initial values.
            FieldTypeDef = fieldTypeDef;
            DefName = defName;
            AltDefName = altDefName;
            MaxLength = maxLength;
            DefaultPrompt = defaultPrompt;
            DefaultTextValue = defaultTextValue;
            DefaultCode = defaultCode;
            DefaultValue = defaultValue;
            KeyboardMode = keyboardMode;
            DefaultStyle = defaultStyle;
            RegEx = regEx;
            ValidateMsg = validateMsg;
            HelpText = helpText;
            IsUserProperty = isUserProperty;
            // A null list, or one holding more than PRESET_DEFS_MAX_COUNT items, throws
            // ArgumentException here.
            PresetDefs = presetDefs;
            // The settings list is stored exactly as passed, null included.
            DatatypeSpecificSettings = datatypeSpecificSettings;
        }
 
        /***********************************************/
        [DataMember]
        public IFpFieldTypeDef FieldTypeDef
        {
            get => _fieldTypeDef;
            set
            {
                _fieldTypeDef = value;
                OnPropertyChanged(nameof(FieldTypeDef));
            }
        }

        [DataMember]
        public List<IFpSetting> DatatypeSpecificSettings
        {
            get => _datatypeSpecificSettings;
            set
            {
                _datatypeSpecificSettings = value;
                OnPropertyChanged(nameof(DatatypeSpecificSettings));
            }
        }

        [DataMember]
        public string DefName
        {
            get => _defName;
            set
            {
                // DefName is the only string here validated with a minimum length of 1 rather than
                // 0.
                _defName = FpLib.ValidateString(value, 1, DEF_NAME_MAX_LENGTH, false, nameof(DefName));
                OnPropertyChanged(nameof(DefName));
            }
        }

        /// <summary>
        /// These accessors return the same constants the setters pass on, so a caller holding only
        /// an instance can read the limits.
        /// </summary>
        public int DefNameMaxLength => DEF_NAME_MAX_LENGTH;

        [DataMember]
        public string AltDefName
        {
            get => _altDefName;
            set
            {
                _altDefName = FpLib.ValidateString(value, 0, ALT_DEF_NAME_MAX_LENGTH, false, nameof(AltDefName));
                OnPropertyChanged(nameof(AltDefName));

            }
        }

        public int AltDefNameMaxLength => ALT_DEF_NAME_MAX_LENGTH;

        [DataMember]
        public string ImportFieldName
        {
            get => _importFieldName;
            set
            {
                _importFieldName = FpLib.ValidateString(value, 0, IMPORT_FIELD_NAME_MAX_LENGTH, false, nameof(ImportFieldName));
                OnPropertyChanged(nameof(ImportFieldName));
            }
        }

        public int InmportFieldNameMaxLength => IMPORT_FIELD_NAME_MAX_LENGTH;

        [DataMember]
        public int MaxLength
        {
            get => _maxLength;
            set
            {
                // The bounds 1 and MAX_LENGTH_MAX (200000) go to FpLib.ValidateInt, and its result
                // is what gets stored.
                _maxLength = FpLib.ValidateInt(value, 1, MAX_LENGTH_MAX, nameof(MaxLength));
                OnPropertyChanged(nameof(MaxLength));
            }
        }

        public int MaxLengthMax => MAX_LENGTH_MAX;

        [DataMember]
        public string DefaultPrompt
        {
            get => _defaultPrompt;
            set
            {
                _defaultPrompt = FpLib.ValidateString(value, 0, DEFAULT_PROMPT_MAX_LENGTH, false, nameof(DefaultPrompt));
                OnPropertyChanged(nameof(DefaultPrompt));
            }
        }

        public int DefaultPromptMaxLength => DEFAULT_PROMPT_MAX_LENGTH;

        [DataMember]
        public string DefaultSubPrompt
        {
            get => _defaultSubPrompt;
            set
            {
                _defaultSubPrompt = FpLib.ValidateString(value, 0, DEFAULT_SUBPROMPT_MAX_LENGTH, false, nameof(DefaultSubPrompt));
                OnPropertyChanged(nameof(DefaultSubPrompt));
            }
        }

        [DataMember]
        public string DefaultTextValue
        {
            get => _defaultTextValue;
            set
            {
                _defaultTextValue = FpLib.ValidateString(value, 0, DEFAULT_TEXT_VALUE_MAX_LENGTH, false, nameof(DefaultTextValue));
                OnPropertyChanged(nameof(DefaultTextValue));
            }
        }

        public int DefaultTextValueMaxLength => DEFAULT_TEXT_VALUE_MAX_LENGTH;

        [DataMember]
        public string DefaultCode
        {
            get => _defaultCode;
            set
            {
                _defaultCode = FpLib.ValidateString(value, 0, DEFAULT_CODE_MAX_LENGTH, false, nameof(DefaultCode));
                OnPropertyChanged(nameof(DefaultCode));
            }
        }
        public int DefaultCodeMaxLength => DEFAULT_CODE_MAX_LENGTH;

        [DataMember]
        public double DefaultValue
        {
            get => _defaultValue;
            set
            {
                // There is no range check, so any double, NaN included, is stored.
                _defaultValue = value;
                OnPropertyChanged(nameof(DefaultValue));
            }
        }

        [DataMember]
        public KeyboardMode KeyboardMode
        {
            get => _keyboardMode;
            set
            {
                _keyboardMode = value;
                OnPropertyChanged(nameof(KeyboardMode));
            }
        }

        [DataMember]
        public TextStyle DefaultStyle
        {
            get => _defaultStyle;
            set
            {
                _defaultStyle = value;
                OnPropertyChanged(nameof(DefaultStyle));
            }
        }

        [DataMember]
        public string RegEx
        {
            get => _regEx;
            set
            {
                _regEx = FpLib.ValidateString(value, 0, REG_EX_MAX_LENGTH, false, nameof(RegEx));
                OnPropertyChanged(nameof(RegEx));
            }
        }

        public int RegExMaxLength => REG_EX_MAX_LENGTH;

        [DataMember]
        public string ValidateMsg
        {
            get => _validateMsg;
            set
            {
                _validateMsg = FpLib.ValidateString(value, 0, VALIDATE_MSG_MAX_LENGTH, false, nameof(ValidateMsg));
                OnPropertyChanged(nameof(ValidateMsg));
            }
        }

        public int ValidateMsgMaxLength => VALIDATE_MSG_MAX_LENGTH;

        [DataMember]
        public string HelpText
        {
            get => _helpText;
            set
            {
                _helpText = FpLib.ValidateString(value, 0, HELP_TEXT_MAX_LENGTH, false, nameof(HelpText));
                OnPropertyChanged(nameof(HelpText));
            }
        }

        public int HelpTextMaxLength => HELP_TEXT_MAX_LENGTH;

        [DataMember]
        public bool IsUserProperty
        {
            get => _isUserProperty;
            set
            {
                _isUserProperty = value;
                OnPropertyChanged(nameof(IsUserProperty));
            }
        }

        [DataMember]
        public List<IFpListItem> PresetDefs
        {
            get => _presetDefs;
            set
            {
                // Null is rejected, so a successful set never leaves PresetDefs null. With
                // PRESET_DEFS_MAX_COUNT at 1000, an assigned list may hold at most 1000 items. The
                // caller's list is stored itself, so later changes to it show up here without a
                // change event.
                if ((value == null) || (value.Count > PRESET_DEFS_MAX_COUNT)) throw new ArgumentException();
                _presetDefs = value;
                OnPropertyChanged(nameof(PresetDefs));
            }
        }

        public int PresetDefsMaxCount => PRESET_DEFS_MAX_COUNT;

        /// <summary>
        /// With IsRequired = false, data that lacks this member still deserializes and leaves the
        /// default of 0.
        /// </summary>
        [DataMember(IsRequired = false)]
        public decimal FormDefId
        {
            get => _formDefId;
            set
            {
                _formDefId = value;
                OnPropertyChanged(nameof(FormDefId));
            }
        }

        /// <summary>
        /// With IsRequired = false, data that lacks this member still deserializes and leaves it
        /// null.
        /// </summary>
        [DataMember(IsRequired = false)]
        public SmartFieldSource? SmartFieldSource
        {
            get => _smartFieldSource;
            set
            {
                _smartFieldSource = value;
                OnPropertyChanged(nameof(SmartFieldSource));
            }
        }

        /***********************************************/
        public void AddPreset(IFpListItem preset)
        {
            // A null preset and a list already at PRESET_DEFS_MAX_COUNT both end in the same
            // ArgumentException. With 999 items, one more is accepted; with 1000, the next is
            // refused. The add goes straight to the backing list and raises no PropertyChanged.
            // Sort then reorders the whole list with the default comparer, so the items must be
            // comparable to one another.
            if ((preset != null) && (PresetDefs.Count < PRESET_DEFS_MAX_COUNT))
            {
                _presetDefs.Add(preset);
                _presetDefs.Sort();
            }
            else
            {
                throw new ArgumentException("Preset list is full");
            }
        }

        /***********************************************/
        public IFpSetting GetDatatypeSpecificSetting(string settingName)
        {
            if(_datatypeSpecificSettings != null)
            {
                // Names match by upper-casing both sides, so "Format" finds "FORMAT".
                // SingleOrDefault returns null when nothing matches and throws
                // InvalidOperationException if two settings match under that rule.
                return _datatypeSpecificSettings.SingleOrDefault(s => s.SettingName.ToUpper() == settingName.ToUpper());
            }
            return null;
        }

        /***********************************************/
        public void PostDeserialize()
        {
            // Fix issue in FDebrief where fp_Datadef_Setting List is availaboe as DatatypeSpecificSettings,
            // but is not assigned to the localFieldTypeDef.TempCustomSettingsTemplate 
            if (_datatypeSpecificSettings != null)
            {

                // The configured type is matched by equal FieldTypeDesc and the first match wins;
                // if none matches, nothing is changed.
                IFpFieldTypeDef localFieldTypeDef = FpConfig.FieldTypeDefs
                    .Where(f => f.FieldTypeDesc == FieldTypeDef.FieldTypeDesc)
                    .FirstOrDefault();

                if (localFieldTypeDef != null)
                {
                    // Only List-type settings are refreshed, and other setting types keep their
                    // deserialized presets.
                    IEnumerable<IFpSetting> menuSettings = _datatypeSpecificSettings
                        .Where(s => s.SettingType == SettingType.List);

                    foreach (IFpSetting setting in menuSettings)
                    {
                        IFpSettingTemplate tempSetting = localFieldTypeDef.CustomSettingsTemplates
                            .Where(s => s.SettingName == setting.SettingName)
                            .FirstOrDefault();
                        // If presets in original temp setting are a superset of the saved setting value
                        // the use those.
                        if (tempSetting != null && tempSetting.SettingPresets.Contains(setting.SettingValue))
                        {
                            // Replacement only happens when the template's presets contain the
                            // saved value, so the stored choice stays selectable. ToList snapshots
                            // the template presets before Clear, so the copy holds even if both
                            // refer to the same list. The setting keeps its own list object and
                            // receives the entries.
                            List<string> presets = tempSetting.SettingPresets.ToList();
                            setting.SettingPresets.Clear();
                            setting.SettingPresets.AddRange(presets);
                        }
                    }
                }
            }
        }

        /***********************************************/
        public int CompareTo(object obj)
        {
            // A null argument counts as smaller, so this instance sorts after it; any argument
            // that is not an IFpDataDef throws ArgumentException.
            if (obj == null) return 1;
            IFpDataDef otherFpDataDef = obj as IFpDataDef;

            if (otherFpDataDef != null)
            {
                // Names compare ordinally ignoring case, and Math.Sign folds the result to -1, 0
                // or 1. For example, "alpha" against "Beta" gives -1, and "abc" against "ABC"
                // gives 0.
                return Math.Sign(string.Compare(DefName, otherFpDataDef.DefName, StringComparison.OrdinalIgnoreCase));
            }
            else
            {
                throw new ArgumentException();
            }
        }

        #region propchanged
        /// <summary>
        /// The handler is copied to a local first, so a subscriber removed on another thread
        /// between the check and the call cannot leave a null to invoke.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region IFpExportDataDef Members

        /// <summary>
        /// Returns this object as an IFpExportFieldTypeDef object.
        /// </summary>
        [IgnoreDataMember]
        public IFpExportFieldTypeDef ExportFieldTypeDef => (IFpExportFieldTypeDef)FieldTypeDef;

        /// <summary>
        /// Returns a list of IFpListItem objects (cast into IFpExportListItem objects) representing Preset Defs.
        /// </summary>
        [IgnoreDataMember]
        public List<IFpExportListItem> ExportPresetDefs => PresetDefs.Cast<IFpExportListItem>().ToList();

        #endregion

    }
}
