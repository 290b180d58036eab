/*
 * Holds one form field's data: its text, code, number, media reference, search id and nested
 * subforms. It keeps these together with a copy of the field definition, lock and validation
 * state, and a SHA-256 checksum over the values. Stored values are set by the Set* methods and
 * ResetToDefault, while most matching property setters accept values only while IsDeserializing is
 * true; after loading, PostDeserialize must reattach the parent form and the date-time and crypto
 * providers. Every change made outside deserialization goes through SetDirty, which sets IsDirty
 * and so recomputes the checksum, so the crypto provider must be present first. A locked field
 * rejects most changes with InvalidOperationException, a nonzero SkippedFrom makes the value
 * getters return zero or empty, and signing and bound-field questions are passed on to the parent
 * form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Globalization;

namespace Priveno.Net.Fp
{
    /// <summary>
    /// The KnownType list names the concrete types the data contract serializer may meet where
    /// members are declared as interfaces or base types, such as IFpFieldDef, List&lt;IFpForm&gt;
    /// and the field subclasses. A new field subclass stored through a member of a base or
    /// interface type must be added here, or serializing and deserializing it fails.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(FpFieldDef))]
    [KnownType(typeof(List<IFpForm>))]
    [KnownType(typeof(FpForm))]
    [KnownType(typeof(FpFormDef))]
    [KnownType(typeof(FpDateTime))]
    [KnownType(typeof(FpFieldAddress))]
    [KnownType(typeof(FpFieldDate))]
    [KnownType(typeof(FpFieldFingerprint))]
    [KnownType(typeof(FpFieldImage))]
    [KnownType(typeof(FpFieldImageEmbedded))]
    [KnownType(typeof(FpFieldAudio))]
    [KnownType(typeof(FpFieldLabel))]
    [KnownType(typeof(FpFieldList))]
    [KnownType(typeof(FpFieldFlagList))]
    [KnownType(typeof(FpFieldPassword))]
    [KnownType(typeof(FpFieldSignature))]
    [KnownType(typeof(FpFieldSmart))]
    [KnownType(typeof(FpFieldText))]
    [KnownType(typeof(FpFieldTextVersioned))]
    [KnownType(typeof(FpFieldTextReadonly))]
    [KnownType(typeof(FpFieldTime))]
    [KnownType(typeof(FpFieldYesNo))]
    [KnownType(typeof(FpFieldSubForm))]

    public class FpField : FpBase, IFpField, INotifyPropertyChanged, IComparable, IFpExportField
    {
        /// <summary>
        /// This is the field's own flag only; the IsDirty getter also reports true when any subform
        /// is dirty.
        /// </summary>
        private bool _isDirty;

        // Validation for fields
        protected string _ValidateFailReason = string.Empty;

        // Values for fields
        protected IFpForm _ParentForm;
        /// <summary>
        /// The providers and the parent form carry no DataMember, so the serializer does not
        /// restore them; PostDeserialize or the full constructor must set them before any Set*
        /// call, because those calls read the clock and hash the values.
        /// </summary>
        protected IFpDateTimeProvider _DateTimeProvider;
        protected IFpCryptoCompClientProvider _CryptoCompProvider;

        // SubForms
        private List<IFpForm> _subForms = new List<IFpForm>();
        /// <summary>
        /// Starts at 1 for a newly built field; a loaded field takes the stored value.
        /// </summary>
        private int _repeatingIndex = 1;

        // Current version of the field algorithm
        protected const int CURRENT_ALGORITHM_VERSION = 1;

        // So the user can update the dynamic settings

        private List<IFpListItem> _presetDefs;

        // Some values are stored seperately -so that they are NOT deep copied
        //when a form is copied.
        private IFpFieldDef _fieldDef;
        /// <summary>
        /// These private fields back DataMember properties whose setters mostly work only during
        /// deserialization, so normal code changes them through the Set* methods.
        /// </summary>
        private IFpDateTime _fieldEditTimestamp;
        private InputMode _inputMode;
        private int _fieldId;
        /// <summary>
        /// Zero means the field is active; any other value makes the value getters return 0 or
        /// empty and makes Validate report success.
        /// </summary>
        private int _skippedFrom;
        private int _mediaKeyVersion;

        // We will always save and load the actual algorithm version that the field is using
        //Could then be used to determine if its out of date and needs
        //to be upgraded.

        private int _storedAlgorithmVersion;

        // Is the field validated - is it locked?
        private bool _isLocked;
        /// <summary>
        /// Only Validate and deserialization write this flag; calling DoValidation alone leaves it
        /// unchanged.
        /// </summary>
        protected bool _IsValidated;

        // Where did the data for the field come from: default, default set from other field, user, script

        // Some values are just easier to save outside the XML buffer
        protected decimal _SearchId;
        /// <summary>
        /// MediaId is read back through Math.Truncate, so any fractional part stored here never
        /// leaves the getter.
        /// </summary>
        protected decimal _MediaId;
        /// <summary>
        /// Holds the numeric value as given; the checksum formats it with the invariant culture.
        /// </summary>
        protected double _NumericValue;

        // Values for fields
        protected string _SearchIdString = "";
        protected string _Media = "";
        protected string _InputFrom = string.Empty;
        protected string _TextValue = string.Empty;
        protected string _CodeValue = string.Empty;
        protected string _MediaChecksum = string.Empty;
        protected string _MediaType = string.Empty;
        protected string _FieldChecksum = string.Empty;
        /// <summary>
        /// Defaults to empty and is cleared again by ResetToDefault.
        /// </summary>
        protected string _SigningKeySha256 = string.Empty;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The serializer uses this constructor; the field has no providers, parent or definition
        /// until the data members are filled and PostDeserialize is called.
        /// </summary>
        public FpField()
        {
        }

        // Used when a form is cretated from scratch (i.e. a template transfer)
        // Default does NOT need to be specified
        public FpField(int fieldId, IFpFieldDef fieldDef, IFpForm parentForm,
            IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoCompProvider)
        {
            // The definition is cast to FpFieldDef and copied, so an IFpFieldDef of another type
            // throws InvalidCastException, and later edits to the passed definition do not reach
            // this field. The providers must be assigned before ResetToDefault runs. That call
            // reads the clock, and through SetDirty it computes the checksum, which throws when
            // the crypto provider is null.
            _fieldId = fieldId;

            // New we need to copy the field definition (really should make a back pointer to the original somehow)
            _fieldDef = ((FpFieldDef)fieldDef).Copy<FpFieldDef>();

            _ParentForm = parentForm;
            _DateTimeProvider = dateTimeProvider;
            _CryptoCompProvider = cryptoCompProvider;

            // Note this just initializes everything except the linked fields
            ResetToDefault();
        }

        /// <summary>
        /// Call this after deserializing, before any Set* or checksum call. It restores the
        /// references the serializer skips and passes the providers down to every subform. Setting
        /// IsDirty to false also clears the dirty flag of each subform, so a freshly loaded field
        /// does not count as changed.
        /// </summary>
        public void PostDeserialize(IFpForm parentForm, IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoCompProvider)
        {
            _ParentForm = parentForm;
            _DateTimeProvider = dateTimeProvider;
            _CryptoCompProvider = cryptoCompProvider;
            IsDirty = false;

            // _subForms can be null here if the stored data had no subform list, since the
            // deserialization setter assigns whatever was read.
            if (_subForms != null)
            {
                foreach (var subform in _subForms)
                {
                    subform.PostDeserialize(_DateTimeProvider, _CryptoCompProvider);
                }
            }
        }

        #region properties 

        /// <summary>
        /// These read-only pass-throughs reach into the copied definition and throw
        /// NullReferenceException if the definition, or its DataDef, is null.
        /// </summary>
        public string DefName
        {
            get
            {
                return _fieldDef.DataDef.DefName;
            }
        }

        public string AltFieldName
        {
            get
            {
                return _fieldDef.AltFieldName;
            }
        }

        public string DefTypeDesc
        {
            get
            {
                return _fieldDef.DataDef.FieldTypeDef.FieldTypeDesc;
            }
        }

        /// <summary>
        /// This reads FieldEditTimestamp.DateTime directly, so it throws when no timestamp has been
        /// set.
        /// </summary>
        public System.DateTime FieldTimestamp
        {
            get
            {
                return FieldEditTimestamp.DateTime;
            }
        }

        public string Prompt
        {
            get
            {
                return _fieldDef.Prompt;
            }
        }

        public string SubPrompt
        {
            get
            {
                return _fieldDef.SubPrompt;
            }
        }

        /// <summary>
        /// Only the serializer may set the definition; any other assignment throws
        /// InvalidOperationException. The same guard holds for FieldId, FieldEditTimestamp and the
        /// value properties below.
        /// </summary>
        [DataMember]
        public IFpFieldDef FieldDef
        {
            get
            {
                return _fieldDef;
            }
            set
            {
                // Can only be set during deserialization
                if (IsDeserializing)
                {
                    _fieldDef = value;
                    OnPropertyChanged("FieldDef");
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
        }

        [DataMember]
        public int FieldId
        {
            get { return _fieldId; }
            set
            {
                // Can only be set during deserialization
                if (IsDeserializing)
                {
                    _fieldId = value;
                    OnPropertyChanged("FieldId");
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
        }

        [DataMember]
        public IFpDateTime FieldEditTimestamp
        {
            get { return _fieldEditTimestamp; }
            set
            {
                // Can only be set during deserialization
                if (IsDeserializing)
                {
                    _fieldEditTimestamp = value;
                    OnPropertyChanged("FieldEditTimestamp");
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// While SkippedFrom is nonzero this returns 0 and leaves the stored number alone, so
        /// clearing SkippedFrom brings the old value back. The other value getters follow the same
        /// rule and return empty strings instead.
        /// </summary>
        [DataMember]
        public double NumericValue
        {
            get
            {
                if (SkippedFrom == 0)
                {
                    return _NumericValue;
                }
                else
                {
                    return 0;
                } 
            }
            set
            {
                // Can only be set during deserialization
                if (IsDeserializing)
                {
                    _NumericValue = value;
                    OnPropertyChanged("NumericValue");
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
        }

        [DataMember]
        public string TextValue
        {
            get
            {
                if (SkippedFrom == 0)
                {
                    return _TextValue;
                }
                else
                {
                    return string.Empty;
                }

            }
            set
            {
                // Can only be set during deserialization
                if (IsDeserializing)
                {
                    _TextValue = value;
                    OnPropertyChanged("TextValue");
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
        }

        [DataMember]
        public string CodeValue
        {
            get
            {
                if (SkippedFrom == 0)
                {
                    return _CodeValue;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                // Can only be set during deserialization
                if (IsDeserializing)
                {
                    _CodeValue = value;
                    OnPropertyChanged("CodeValue");
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Truncation drops any fraction, so a stored 12.9 reads back as 12; the checksum sees the
        /// truncated value.
        /// </summary>
        [DataMember]
        public decimal MediaId
        {
            get 
            {
                if (SkippedFrom == 0)
                {
                    return Math.Truncate(_MediaId);
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // Can only be set during deserialization
                if (IsDeserializing)
                {
                    _MediaId = value;
                    OnPropertyChanged("MediaId");
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
        }

        [DataMember]
        public string Media
        {
            get 
            {
                if (SkippedFrom == 0)
                {
                    return _Media;
                }
                else
                {
                    return "";
                } 
            }
            set
            {
                // Can only be set during deserialization
                if (IsDeserializing)
                {
                    _Media = value;
                    OnPropertyChanged("Media");
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
        }

        [DataMember]
        public int MediaKeyVersion
        {
            get
            {
                if (SkippedFrom == 0)
                {
                    return _mediaKeyVersion;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // Can only be set during deserialization
                if (IsDeserializing)
                {
                    _mediaKeyVersion = value;
                    OnPropertyChanged("MediaKeyVersion");
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
        }

        [DataMember]
        public string MediaType
        {
            get
            {
                if (SkippedFrom == 0)
                {
                    return _MediaType;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                // Can only be set during deserialization
                if (IsDeserializing)
                {
                    _MediaType = value;
                    OnPropertyChanged("MediaType");
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
        }

        [DataMember]
        public string MediaChecksum
        {
            get
            {
                if (SkippedFrom == 0)
                {
                    return _MediaChecksum;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                // Can only be set during deserialization
                if (IsDeserializing)
                {
                    _MediaChecksum = value;
                    OnPropertyChanged("MediaChecksum");
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
        }

        [DataMember]
        public string FieldChecksum
        {
            get
            {
                if (SkippedFrom == 0)
                {
                    return _FieldChecksum;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                // Can only be set during deserialization
                if (IsDeserializing)
                {
                    _FieldChecksum = value;
                    OnPropertyChanged("FieldChecksum");
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
        }

        // We will always save and load the actual algorithm version that the field is using
        //Could then be used to determine if its out of date and needs
        //to be upgraded.
        [DataMember]
        public int AlgorithmVersion
        {
            get { return _storedAlgorithmVersion; }
            // This setter has no deserialization or lock guard, because GetFieldChecksum(true)
            // writes the current algorithm version here even on a locked field.
            set
            {
                _storedAlgorithmVersion = value;
                OnPropertyChanged("AlgorithmVersion");
                
            }
        }

        /// <summary>
        /// A locked field hands out a new list, so adding or removing items does not change the
        /// field's own list; the subforms inside are the same objects. An unlocked, unskipped field
        /// returns its live list, which callers can change directly. A skipped field always gets a
        /// fresh empty list.
        /// </summary>
        [DataMember]
        public List<IFpForm> SubForms
        {
            get
            {
                if (IsLocked) // Return a copy
                {
                    if (SkippedFrom == 0 && _subForms != null)
                    {
                        return new List<IFpForm>(_subForms);
                    }
                    else
                    {
                        return new List<IFpForm>();
                    }

                }
                else
                {
                    if (SkippedFrom == 0)
                    {
                        return _subForms;
                    }
                    else
                    {
                        return new List<IFpForm>();
                    } 
                }
            }
            set
            {
                if (IsDeserializing)
                {
                    _subForms = value;
                    OnPropertyChanged("SubForms");
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// LINQ Cast throws InvalidCastException if any subform does not implement IFpExportForm.
        /// </summary>
        public List<IFpExportForm> ExportableSubForms
        {
            get 
            {
                return SubForms.Cast<IFpExportForm>().ToList(); 
            }
        }

        /// <summary>
        /// During deserialization the flag can only go from false to true, so a stored false never
        /// unlocks a field. Outside deserialization, Lock or ForceLock must be used.
        /// </summary>
        [DataMember]
        public bool IsLocked
        {
            get { return _isLocked; }
            set
            {
                // Can only be set during deserialization
                if (IsDeserializing)
                {
                    if (!IsLocked && value)
                    {
                        _isLocked = true;
                        OnPropertyChanged("IsLocked");
                    }
                }
                else
                {
                    throw new InvalidOperationException("Can only be set during deserialization");
                }
            }
        }

        [DataMember]
        public bool IsValidated
        {
            get { return _IsValidated; }
            set
            {
                // Can only be set during deserialization
                if (IsDeserializing)
                {
                    _IsValidated = value;
                    OnPropertyChanged("IsValidated");
                }
                else
                {
                    throw new InvalidOperationException("Can only be set during deserialization");
                }
            }
        }

        /// <summary>
        /// Dynamic presets win only when the list holds at least one item; a null or empty list
        /// falls back to the definition's presets. For example, after ClearDynamicPresetDefs the
        /// definition's list is used again.
        /// </summary>
        [IgnoreDataMember]
        public List<IFpListItem> PresetDefsCombined
        {
            get
            {
                if (_presetDefs == null || _presetDefs.Count == 0)
                {
                    return FieldDef.DataDef.PresetDefs;
                }
                else
                {
                    return _presetDefs;
                }
            }
        }

        /// <summary>
        /// Changes made after deserialization mark the field dirty, and so re-hash it. They are
        /// refused once locked, but the index itself is not part of the checksum.
        /// </summary>
        [DataMember]
        public int RepeatingIndex
        {
            get { return _repeatingIndex; }
            set
            {
                if (IsDeserializing)
                {
                    _repeatingIndex = value;
                }
                else
                {
                    if (!IsLocked)
                    {
                        _repeatingIndex = value;
                        SetDirty();
                        OnPropertyChanged("RepeatingIndex");
                    }
                    else
                    {
                        throw new InvalidOperationException();
                    }
                }
            }
        }
        
        

        /// <summary>
        /// Assigning a new list outside deserialization raises change events for both PresetDefs
        /// and PresetDefsCombined, since the combined view depends on it.
        /// </summary>
        [DataMember]
        public List<IFpListItem> PresetDefs
        {
            // We need to be able to create dynamic preset defs programatically 
            // Must be then stored to the XML when the finger print form is saved
            // Must be allowed to modify the pre-created dynamic presets in a modification phase
            
            get
            {
                return _presetDefs;
            }
            set
            {
                if (IsDeserializing)
                {
                    _presetDefs = value;
                }
                else
                {
                    if (!IsLocked)
                    {
                        _presetDefs = value;
                        SetDirty();
                        OnPropertyChanged("PresetDefs");
                        OnPropertyChanged("PresetDefsCombined");
                    }
                    else
                    {
                        throw new InvalidOperationException();
                    }
                }
            }
        }

        [DataMember]
        public InputMode InputMode
        {
            get { return _inputMode; }
            set
            {
                if (IsDeserializing)
                {
                    _inputMode = value;
                }
                else
                {
                    if (!IsLocked)
                    {
                        _inputMode = value;
                        SetDirty();
                        OnPropertyChanged("InputMode");
                    }
                    else
                    {
                        throw new InvalidOperationException();
                    }
                }
            }
        }

        [DataMember]
        public string SigningKeySha256
        {
            get { return _SigningKeySha256; }
            set
            {
                if (IsDeserializing)
                {
                    _SigningKeySha256 = value;
                }
                else
                {
                    if (!IsLocked)
                    {
                        _SigningKeySha256 = value;
                        SetDirty();
                        OnPropertyChanged("SigningKeySha256");
                    }
                    else
                    {
                        throw new InvalidOperationException();
                    }
                }
            }
        }

        /// <summary>
        /// This setter checks neither the lock nor the value, so even a locked field can be skipped
        /// or un-skipped. Outside deserialization it marks the field dirty, which recomputes the
        /// checksum over the now masked values, unless the field is already locked.
        /// </summary>
        [DataMember]
        public int SkippedFrom
        {
            get { return _skippedFrom; }
            set
            {
                // Can set during deserialization (i.e. during application software upgrade)
                // This could be done for example to override if a validation
                // rule has been added - that may now skip (i.e. turn off) the validation
                // of an existing field - e.g. from required to not required.
                // This is something that needs to be considered in the application.
                if (IsDeserializing)
                {
                    _skippedFrom = value;
                }
                else
                {
                    _skippedFrom = value;
                    SetDirty();
                    OnPropertyChanged("SkippedFrom");
                }
            }
        }

        [DataMember]
        public decimal SearchId
        {
            get
            {
                if (SkippedFrom == 0)
                {
                    return _SearchId;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (IsDeserializing)
                {
                    _SearchId = value;
                }
                else
                {
                    if (!IsLocked)
                    {
                        _SearchId = value;
                        SetDirty();
                        OnPropertyChanged("SearchId");
                    }
                    else
                    {
                        throw new InvalidOperationException();
                    }
                }
            }
        }

        [DataMember]
        public string SearchIdString
        {
            get
            {
                if (SkippedFrom == 0)
                {
                    return _SearchIdString;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                if (IsDeserializing)
                {
                    _SearchIdString = value;
                }
                else
                {
                    if (!IsLocked)
                    {
                        _SearchIdString = value;
                        SetDirty();
                        OnPropertyChanged("SearchIdString");
                    }
                    else
                    {
                        throw new InvalidOperationException();
                    }
                }
            }
        }

        [DataMember]
        public string InputFrom
        {
            get
            {
                if (SkippedFrom == 0)
                {
                    return _InputFrom;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                if (IsDeserializing)
                {
                    _InputFrom = value;
                }
                else
                {
                    if (!IsLocked)
                    {
                        _InputFrom = value;
                        SetDirty();
                        OnPropertyChanged("InputFrom");
                    }
                    else
                    {
                        throw new InvalidOperationException();
                    }
                }
            }
        }

        [IgnoreDataMember]
        public IFpForm ParentForm
        {
            get
            {
                return _ParentForm;
            }
        }
        
        /// <summary>
        /// This is not serialized, and while the field is skipped it reads as empty whatever reason
        /// was stored.
        /// </summary>
        [IgnoreDataMember]
        public string ValidateFailReason
        {
            get
            {
                if (SkippedFrom == 0)
                {
                    return _ValidateFailReason;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                _ValidateFailReason = value;
                OnPropertyChanged("ValidateFailReason");
            }
        }

        /// <summary>
        /// The getter goes through the SubForms property, so a skipped field ignores its subforms
        /// and reports only its own flag.
        /// </summary>
        [IgnoreDataMember]
        public bool IsDirty
        {
            get
            {
                bool AnyDirty = false;
                if (_isDirty)
                {
                    return true;
                }
                
                if (SubForms != null)
                {
                    foreach (IFpForm subform in SubForms)
                    {
                        if (subform.IsDirty)
                        {
                            AnyDirty= true;
                        }
                    }
                }

                return AnyDirty;
            }
            // Setting true recomputes the checksum and stamps AlgorithmVersion. Setting false
            // clears the subforms too, through the private list, so this happens even when the
            // field is skipped.
            set
            {
                if (value)
                {
                    _isDirty = value;
                    GetFieldChecksum(true);
                }
                else
                {
                    _isDirty = value;
                    if (_subForms != null)
                    {
                        foreach (IFpForm subForm in _subForms)
                        {
                            subForm.IsDirty = false;
                        }
                    }

                }
                
                OnPropertyChanged("IsDirty");
            }
        }

        /// <summary>
        /// Matches by comparing upper-cased text, so "red" selects a preset "Red". It returns the
        /// first match, or null when the formatted text is empty or no preset matches.
        /// </summary>
        [IgnoreDataMember]
        public IFpListItem SelectedPreset
        {
            get
            {
                if (string.IsNullOrEmpty(TextValueFormatted))
                {
                    return null;
                }

                if (PresetDefsCombined != null && PresetDefsCombined.Count > 0)
                {
                    return PresetDefsCombined
                        .Where(preset => preset.PresetText.ToUpper() == TextValueFormatted.ToUpper())
                        .FirstOrDefault();
                }

                return null;
            }
        }
        #endregion

        #region Methods for external apps (DBMaker)

        /// <summary>
        /// The text passes through the definition's default style before it is stored. The edit
        /// time comes from the date-time provider and the source is marked "Default". A locked
        /// field throws InvalidOperationException.
        /// </summary>
        public void SetTextValue(string textValue)
        {
            if (!IsLocked)
            {
                string textValueApplied = FpLib.ApplyStyle(textValue, FieldDef.DataDef.DefaultStyle);

                _TextValue = textValueApplied;
                _fieldEditTimestamp = _DateTimeProvider.GetUtcNow();
                _InputFrom = "Default";
                // The validation result is not kept here; only Validate updates IsValidated.
                DoValidation();

                SetDirty();
                OnPropertyChanged("TextValue");
                OnPropertyChanged("TextValueFormatted");
                OnPropertyChanged("FieldEditTimestamp");
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Stores the code as given, with no style applied, and otherwise follows the same steps as
        /// SetTextValue.
        /// </summary>
        public void SetCodeValue(string codeValue)
        {
            if (!IsLocked)
            {
                _CodeValue = codeValue;
                _fieldEditTimestamp = _DateTimeProvider.GetUtcNow();
                _InputFrom = "Default";
                DoValidation();
                SetDirty();
                OnPropertyChanged("CodeValue");
                OnPropertyChanged("FieldEditTimestamp");
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Stores the number as given, stamps the edit time and marks the source "Default", then
        /// marks the field dirty.
        /// </summary>
        public void SetNumericValue(double numericValue)
        {
            if (!IsLocked)
            {
                _NumericValue = numericValue;
                _fieldEditTimestamp = _DateTimeProvider.GetUtcNow();
                _InputFrom = "Default";
                DoValidation();
                SetDirty();
                OnPropertyChanged("NumericValue");
                OnPropertyChanged("FieldEditTimestamp");
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Sets the media reference and key version but leaves the embedded Media text and
        /// InputFrom as they were.
        /// </summary>
        public void SetMedia(decimal mediaId, string mediaType, string mediaChecksum, int mediaKeyVersion)
        {
            if (!IsLocked)
            {
                _MediaId = mediaId;
                _MediaType = mediaType;
                _MediaChecksum = mediaChecksum;
                _mediaKeyVersion = mediaKeyVersion;
                _fieldEditTimestamp = _DateTimeProvider.GetUtcNow();
                DoValidation();
                SetDirty();
                OnPropertyChanged("MediaId");
                OnPropertyChanged("MediaType");
                OnPropertyChanged("MediaChecksum");
                OnPropertyChanged("FieldEditTimestamp");
                OnPropertyChanged("MediaKeyVersion");
            }
            else
            {
                throw new InvalidOperationException();
            }
        }


        /// <summary>
        /// Stores the media content inline as base64 text; it does not touch MediaKeyVersion, and
        /// the Media text is not part of the checksum.
        /// </summary>
        public void SetEmbeddedMedia(decimal mediaId, string mediaType, string mediaChecksum, string mediaBase64)
        {
            if (!IsLocked)
            {
                _MediaId = mediaId;
                _MediaType = mediaType;
                _MediaChecksum = mediaChecksum;
                _fieldEditTimestamp = _DateTimeProvider.GetUtcNow();
                _Media = mediaBase64;
                DoValidation();
                SetDirty();
                OnPropertyChanged("MediaId");
                OnPropertyChanged("MediaType");
                OnPropertyChanged("MediaChecksum");
                OnPropertyChanged("Media");
                OnPropertyChanged("FieldEditTimestamp");
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// A skipped field always counts as valid, without calling DoValidation. A change event is
        /// raised only when the result differs from the stored flag.
        /// </summary>
        public bool Validate()
        {
            bool isValidated = false;

            // If this is a skipped field -mark as validated
            if (SkippedFrom > 0)
            {
                isValidated = true;
            }
            else
            {
                isValidated = DoValidation();
            }


            if (isValidated != _IsValidated)
            {
                _IsValidated = isValidated;
                OnPropertyChanged("IsValidated");
            }
            
            return _IsValidated;
        }

        /// <summary>
        /// The field locks only if it validates and is not already locked; otherwise it stays as it
        /// is and the current IsLocked is returned. Subforms still in the Creating state are moved
        /// to Empty first, so none is left half-built under a locked field.
        /// </summary>
        public bool Lock(FormState formState)
        {
            Validate();
            if (IsValidated && !IsLocked)
            {
                if(SubForms != null)
                {
                    foreach(IFpForm subform in SubForms)
                    {
                        if(subform.FormState == FormState.Creating)
                        {
                            // Needs to set to an empty form (locked)
                            subform.ChangeState(FormState.Empty, "", null);
                        }
                    }
                }
                // The lock flag is set before SetDirty. The checksum is then recomputed and
                // AlgorithmVersion stamped, but _FieldChecksum is not overwritten because the
                // field is now locked. The stored checksum therefore remains the one from the last
                // change before locking.
                _isLocked = true;
                SetDirty();
                OnPropertyChanged("IsLocked");
            }
            return IsLocked;
        }

        /// <summary>
        /// Locks without validating and without touching subforms; calling it on a locked field
        /// does nothing.
        /// </summary>
        public void ForceLock()
        {
            if (!_isLocked)
            {
                _isLocked = true;
                SetDirty();
                OnPropertyChanged("IsLocked");
            }
        }

        /// <summary>
        /// These four methods pass the question to the parent form and throw NullReferenceException
        /// when no parent has been attached.
        /// </summary>
        public string GetSigningKey()
        {
            return ParentForm.GetSigningKey(this);
        }

        public bool CanSign()
        {
            return ParentForm.CanSign(this);
        }

        public List<IFpField> GetBoundFields()
        {
            return ParentForm.GetBoundFields(this);
        }

        public bool LockBoundFields()
        {
            return ParentForm.LockBoundFields(this);
        }

        /// <summary>
        /// With true, the current algorithm version is stamped into AlgorithmVersion, and the
        /// result is stored in FieldChecksum unless the field is locked. With false, the stored
        /// version is used and nothing is written, so the result can be compared with
        /// FieldChecksum.
        /// </summary>
        public string GetFieldChecksum(bool updateFieldChecksumProperty)
        {
            string checksum;

            
            
            int algorithmVersion;
            if (updateFieldChecksumProperty)
            {
                algorithmVersion = CURRENT_ALGORITHM_VERSION;
                AlgorithmVersion = algorithmVersion;
            }
            else
            {
                algorithmVersion = AlgorithmVersion;
            }
                

            // A version of 0 is read as 1. Every version currently hashes with
            // CalcFieldChecksumV01.
            if (algorithmVersion == 0)
            {
                algorithmVersion = 1;
            }
            if (algorithmVersion == 1)
            {
                checksum = CalcFieldChecksumV01();
            }
            else
            {
                checksum = CalcFieldChecksumV01(); // Leave as it was 5.1
            }

            // A locked field still gets a freshly computed checksum returned, but its stored
            // FieldChecksum stays fixed.
            if ( updateFieldChecksumProperty && !_isLocked)
            {
                _FieldChecksum = checksum;
                OnPropertyChanged("FieldChecksum");
            }
            

            
            return checksum;
        }

        /// <summary>
        /// Returns false and changes nothing if the field is locked or skipped. The reset restores
        /// text, number and code from the definition's defaults and clears the search id, media
        /// reference, input data and signing hash. It leaves Media, MediaKeyVersion,
        /// SearchIdString, dynamic presets and subforms as they were.
        /// </summary>
        public virtual bool ResetToDefault()
        {
            if ((!IsLocked) && (SkippedFrom == 0))
            {

                _TextValue = FieldDef.DataDef.DefaultTextValue;
                _NumericValue = FieldDef.DataDef.DefaultValue;
                _CodeValue = FieldDef.DataDef.DefaultCode;
                _SearchId = 0;
                _MediaId = 0;

                _MediaType = "";
                _MediaChecksum = "";
                _fieldEditTimestamp = _DateTimeProvider.GetUtcNow();
                _inputMode = InputMode.Default;
                _InputFrom = "";
                _SigningKeySha256 = "";
                SetDirty();
                OnPropertyChanged("TextValue");
                OnPropertyChanged("NumericValue");
                OnPropertyChanged("CodeValue");
                OnPropertyChanged("SearchId");
                OnPropertyChanged("MediaId");
                OnPropertyChanged("MediaType");
                OnPropertyChanged("MediaChecksum");
                OnPropertyChanged("FieldEditTimestamp");
                OnPropertyChanged("AlgorithmVersion");
                OnPropertyChanged("InputMode");
                OnPropertyChanged("InputFrom");
                OnPropertyChanged("SigningKeySha256");
                return true;
            }
            return false;
        }
        #endregion

        #region "Base Field Methods" 

        /// <summary>
        /// Subclasses override this to return a display form of the value; SelectedPreset and other
        /// callers use it in place of the raw text.
        /// </summary>
        [IgnoreDataMember]
        public virtual string TextValueFormatted
        {
            get
            {
                return TextValue;
            }
        }

        /// <summary>
        /// In the base class these two tests are exact opposites based only on whether the text is
        /// empty; subclasses may override each one separately.
        /// </summary>
        [IgnoreDataMember]
        public virtual bool IsNoOrEmpty
        {
            get
            {
                return TextValue == "";
            }
        }

        [IgnoreDataMember]
        public virtual bool IsYesOrPop
        {
            get
            {
                return TextValue != "";
            }
        }

        [IgnoreDataMember]
        public virtual bool IsPopulated
        {
            get
            {
                return IsYesOrPop;
            }
        }

        /// <summary>
        /// Empty in the base class; subclasses that compute their value override it.
        /// </summary>
        public virtual void Calc()
        {

        }

        /// <summary>
        /// The base rule fails only for a mandatory field with empty text; an optional field always
        /// passes. For example, a mandatory field with text "" fails, and "x" passes.
        /// </summary>
        protected virtual bool DoValidation()
        {
            // Return true if validation succeeds
            if ((FieldDef.IsMandatory) && (TextValue.Length <= 0))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills the field with generated text limited by the definition's MaxLength, through
        /// SetTextValue, so a locked field throws.
        /// </summary>
        public virtual void FillWithTestData()
        {
            SetTextValue(FpLib.GenerateDummyText(FieldDef.DataDef.MaxLength));
        }

        #region "Combo indirect preset manipulation - used by script runner"
        /// <summary>
        /// Unlike the PresetDefs setter, this neither marks the field dirty nor raises change
        /// events, and on a locked field it silently does nothing. It creates the list on first
        /// use.
        /// </summary>
        public void AddDynamicPresetDef(IFpListItem listItem)
        {
            // Allow it to be changed until after it is locked
            if (!IsLocked)
            {
                if (_presetDefs == null)
                {
                    _presetDefs = new List<IFpListItem>();
                }
                _presetDefs.Add(listItem);
            }
        }

        /// <summary>
        /// Setting the list to null makes PresetDefsCombined fall back to the definition's presets;
        /// a locked field ignores the call.
        /// </summary>
        public void ClearDynamicPresetDefs()
        {
            // Allow it to be changed until after it is locked
            if (!IsLocked)
            {
                _presetDefs = null;
            }
        }
        #endregion

        #endregion

        #region "Internal Methods"
        /// <summary>
        /// Does nothing while deserializing, so loaded values are neither marked dirty nor
        /// re-hashed.
        /// </summary>
        private void SetDirty()
        {
            if (!IsDeserializing)
            {
                IsDirty = true;
            }
        }

        /// <summary>
        /// Builds one '|'-separated string and hashes it with SHA-256 through the crypto provider.
        /// The parts are field id, search id, input source, input mode, media id, media type, media
        /// checksum, text, code, number and edit timestamp. The value parts are read through the
        /// public getters, so a skipped field hashes zeros and empty strings, while its id, input
        /// mode and timestamp still count.
        /// </summary>
        private string CalcFieldChecksumV01()
        {
            StringBuilder data = new StringBuilder();

            if (_CryptoCompProvider == null)
            {
                throw new Exception("CryptoComp is null");
            }

            // Might have to make this constant not related to FpSpec.
            data.Append(FieldId.ToString() + "|");
            // The decimal is written with a fixed zero-padded format, so 42 gives a string of
            // leading zeros ending in 42 and every id has the same width.
            data.Append(SearchId.ToString("0000000000000000000000000000") + "|");
            data.Append(InputFrom + "|");
            data.Append(InputMode.ToString() + "|");
            data.Append(MediaId.ToString("0000000000000000000000000000") + "|");
            data.Append(MediaType + "|");
            data.Append(MediaChecksum + "|");
            data.Append(TextValue + "|");
            data.Append(CodeValue + "|");
            // The invariant culture keeps the hash the same on every machine; 1.5 is always
            // written as "1.5", never "1,5".
            data.Append(NumericValue.ToString(CultureInfo.InvariantCulture) + "|");
            if (FieldEditTimestamp != null)
            {
                data.Append(FieldEditTimestamp.DateTimeString + "|");
            }
            else
            {
                data.Append("|");
            }
            // The string always ends with this extra separator; with a null timestamp the last two
            // parts are "||".
            data.Append("|");



            if (_CryptoCompProvider == null)
            {
                return string.Empty;
            }
            else
            {
                return _CryptoCompProvider.Sha256Hash(data.ToString());
            }



        }

        /// <summary>
        /// The handler is copied to a local first, so a subscriber removed on another thread
        /// between the null check and the call cannot cause a NullReferenceException.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        #endregion

        #region IComparable Members

        /// <summary>
        /// Orders fields by FieldId only; a null argument sorts before this field, and an object
        /// that is not an FpField throws ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null) return 1;

            FpField tempField = obj as FpField;
            if (tempField != null)
            {
                if (FieldId < tempField.FieldId)
                    return -1;
                else if (FieldId > tempField.FieldId)
                    return 1;
                else
                    return 0;
            }
            else
                throw new ArgumentException("Object is not a FpFieldTypeDef");

        }

        #endregion
    }
}
