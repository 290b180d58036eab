/*
 * Holds the form-level settings of one field: a data definition plus prompt text, pixel layout,
 * flow targets, repetition limits and cloning and visibility flags. Each property setter stores
 * its value, some only after an FpLib length or range check, and then raises PropertyChanged with
 * the property's name so bound objects can refresh. The constructors either take defaults from the
 * data definition and its field type, or take every setting explicitly. IsReadOnly is checked
 * against whatever DataDef holds at that moment, which is why both constructors assign DataDef
 * first. Instances sort by FieldDefId, and only properties marked [DataMember] take part in
 * data-contract serialization.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Enum = System.Enum;

namespace Priveno.Net.Fp
{
    /// <summary>
    /// <see cref="FpFieldDef"/> corresponds to a displayable field in a FilePro form. It is composed of
    /// a <see cref="FpDataDef"/> that provides most of the semantics, with form specific data added. The
    /// <see cref="FpFieldDef"/> is UI agnostic, but contains fields that might be interpreted by UI
    /// objects.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(FpFieldDef))]
    [KnownType(typeof(FpDataDef))]
    [KnownType(typeof(FpFieldTypeDef))]
    public sealed class FpFieldDef : FpBase, IFpFieldDef, IFpExportFieldDef, IComparable, INotifyPropertyChanged
    {
        #region Constructors

        /// <summary>
        /// Leaves every field at its initializer default, such as "[AltName]" for AltFieldName and
        /// 200 by 100 pixels for the control, with DataDef null until it is assigned.
        /// </summary>
        public FpFieldDef()
        {
        }

        /// <summary>
        /// Derives prompt, sub-prompt, alternate name, control size and read-only state from the
        /// given definition and its FieldTypeDef. A null dataDef throws NullReferenceException at
        /// the first DataDef read. Because IsReadOnly copies IsAlwaysReadOnly, its setter check can
        /// never reject the value here.
        /// </summary>
        public FpFieldDef(IFpDataDef dataDef)
        {
            DataDef = dataDef;
            Prompt = DataDef.DefaultPrompt;
            SubPrompt = DataDef.DefaultSubPrompt;
            AltFieldName = DataDef.AltDefName;
            // These values pass through the UiControlHeight and UiControlWidth setters, so a field
            // type default outside 0 to 5000 meets the same FpLib.ValidateInt check as any other
            // caller.
            UiControlHeight = DataDef.FieldTypeDef.DefaultHeightPx;
            UiControlWidth = DataDef.FieldTypeDef.DefaultWidthPx;
            IsReadOnly = DataDef.FieldTypeDef.IsAlwaysReadOnly;
        }

        /// <summary>
        /// Sets every form-level setting explicitly, routing each one through its property setter
        /// so the same validation and change notifications apply. SubPrompt, SmartFieldName,
        /// WorkflowStage, RepeatingLock, CloneMode and IsInSummary are not parameters and keep
        /// their field defaults.
        /// </summary>
        public FpFieldDef(IFpDataDef dataDef, 
                          string altFieldName, 
                          string prompt,
                          int fieldDefId,
                          decimal formDefId,
                          int sectionId,
                          int displayOrderId, 
                          int nextYesOrPopId,
                          int nextNoOrEmptyId, 
                          int formIfYesOrPop,
                          int formIfNoOrEmpty,
                          int repeatingMax, 
                          int repeatingMin, 
                          bool isClonableFrom,
                          bool isClonableTo, 
                          bool isMandatory, 
                          bool isReadOnly,
                          VisibleMode visibility, 
                          int uiControlTop, 
                          int uiControlLeft,
                          int uiControlWidth, 
                          int uiControlHeight, 
                          int uiControlPromptWidth, 
                          PromptAlign uiControlPromptAlign, 
                          PromptPosition uiControlPromptPosition,
                          string uiControlPromptFont, 
                          string uiControlTextFont)
        {
            DataDef = ((FpDataDef)dataDef).Copy();
            Prompt = prompt;
            AltFieldName = altFieldName;
            FieldDefId = fieldDefId;
            FormDefId = formDefId;
            SectionId = sectionId;
            DisplayOrderId = displayOrderId;
            NextYesOrPopId = nextYesOrPopId;
            NextNoOrEmptyId = nextNoOrEmptyId;
            // The int parameters are widened to the decimal properties, so a form number such as
            // 12 is stored as 12m.
            FormIfYesOrPop = (decimal)formIfYesOrPop;
            FormIfNoOrEmpty = (decimal)formIfNoOrEmpty;
            RepeatingMax = repeatingMax;
            RepeatingMin = repeatingMin;
            IsClonableFrom = isClonableFrom;
            IsClonableTo = isClonableTo;
            IsMandatory = isMandatory;
            // Forcing true when the field type is always read-only stops the IsReadOnly setter
            // from throwing if the caller passed false; in every other case the caller's value is
            // kept.
            IsReadOnly = DataDef.FieldTypeDef.IsAlwaysReadOnly ? true : isReadOnly;
            Visibility = visibility;
            UiControlTop = uiControlTop;
            UiControlLeft = uiControlLeft;
            UiControlWidth = uiControlWidth;
            UiControlHeight = uiControlHeight;
            UiControlPromptWidth = uiControlPromptWidth;
            UiControlPromptFont = uiControlPromptFont;
            UiControlPromptAlign = uiControlPromptAlign;
            UiControlPromptPosition = uiControlPromptPosition;
            UiControlTextFont = uiControlTextFont;
        }

        #endregion Constructors

        /// <summary>
        /// Length and pixel limits passed to FpLib validation in the setters below, and exposed
        /// through instance properties such as AltFieldNameMaxLength so consumers can read the
        /// limits through an instance.
        /// </summary>
        public const int ALT_FIELD_NAME_MAX_LENGTH = 100;
        public const int SMART_FIELD_NAME_MAX_LENGTH = 100;
        public const int PROMPT_MAX_LENGTH = 4000;
        public const int SUBPROMPT_MAX_LENGTH = 4000;
        public const int REPEATING_MAX_MAX = 100;
        public const int UI_CONTROL_PROMPT_FONT_MAX_LENGTH = 100;
        public const int UI_CONTROL_TEXT_FONT_MAX_LENGTH = 100;
        public const int UI_CONTROL_WIDTH_PX_MAX = 5000;
        public const int UI_CONTROL_WIDTH_PX_MIN = 0;
        public const int UI_CONTROL_HEIGHT_PX_MAX = 5000;
        public const int UI_CONTROL_HEIGHT_PX_MIN = 0;

        /// <summary>
        /// Stays null after the parameterless constructor. Several members, including
        /// ExportDataDef, depend on it being assigned.
        /// </summary>
        private IFpDataDef _dataDef = null;
        private string _altFieldName = "[AltName]";
        private string _smartFieldName = "";
        private string _prompt = "";
        private string _subPrompt = "";
        /// <summary>
        /// Fonts are stored as plain strings; the defaults use a comma-separated name, size and
        /// style form that this class never parses.
        /// </summary>
        private string _uiControlPromptFont = "Arial,12,Regular";
        private string _uiControlTextFont = "Arial,12,Regular";
        private bool _isReadOnly = false;
        /// <summary>
        /// The only settings field whose property has no [DataMember], so IsInSummary is not
        /// carried through data-contract serialization.
        /// </summary>
        private bool _isInSummary = false;
        private bool _isClonableFrom = true;
        private bool _isClonableTo = true;
        private bool _isMandatory = true;
        private int _fieldDefId = 0;
        private decimal _formDefId = 0;
        private int _sectionId = 0;
        private int _workflowStage = 0;
        private int _displayOrderId = 0;
        private int _nextYesOrPopId = 0;
        private int _nextNoOrEmptyId = 0;
        private decimal _formIfYesOrPop = 0;
        private decimal _formIfNoOrEmpty = 0;
        private int _repeatingMax = 1;
        private int _repeatingMin = 1;
        private bool _repeatingLock = false;
        private int _uiControlTop = 0;
        private int _uiControlLeft = 0;
        private int _uiControlWidth = 200;
        private int _uiControlHeight = 100;
        private int _uiControlPromptWidth = 100;
        private PromptAlign _uiControlPromptAlign = PromptAlign.MiddleLeft;
        private PromptPosition _uiControlPromptPosition = PromptPosition.Top;
        private VisibleMode _visibility = VisibleMode.Visible;
        private CloneMode _cloneMode = CloneMode.Allowed;
        /// <summary>
        /// Created lazily by the ConnectorAssignmentExports getter, so callers never see null from
        /// it.
        /// </summary>
        private List<IFpExportConnectorAssignment> _connectorAssignmentExports = null;

        public event PropertyChangedEventHandler PropertyChanged;

        #region Properties

        [DataMember]
        public List<IFpExportConnectorAssignment> ConnectorAssignmentExports
        {
            // Creates an empty list on first read without raising PropertyChanged. Callers get the
            // stored list itself, so adding to it also raises no notification.
            get
            {
                if (_connectorAssignmentExports == null)
                {
                    _connectorAssignmentExports = new List<IFpExportConnectorAssignment>();
                }
                return _connectorAssignmentExports;
            }
            set
            {
                // Accepts null; the next read then replaces it with a new empty list.
                _connectorAssignmentExports = value;
                OnPropertyChanged(nameof(ConnectorAssignmentExports));
            }
        }

        /// <summary>
        /// Exposes the same DataDef object through the export interface. It is null when DataDef is
        /// null, and it throws InvalidCastException if DataDef does not implement IFpExportDataDef.
        /// </summary>
        [IgnoreDataMember]
        public IFpExportDataDef ExportDataDef => (IFpExportDataDef)DataDef;

        [DataMember]
        public IFpDataDef DataDef
        {
            get => _dataDef;
            // Replacing the definition does not re-check IsReadOnly against the new field type;
            // that rule is applied only when IsReadOnly is set.
            set
            {
                _dataDef = value;
                OnPropertyChanged(nameof(DataDef));
            }
        }

        [DataMember]
        public string AltFieldName
        {
            get => _altFieldName;
            set
            {
                // The checked string from FpLib.ValidateString is stored, with bounds 0 to
                // ALT_FIELD_NAME_MAX_LENGTH (100). Prompt and SubPrompt use the same call with the
                // 4000 limits.
                _altFieldName = FpLib.ValidateString(value, 0, ALT_FIELD_NAME_MAX_LENGTH, false, nameof(AltFieldName));
                OnPropertyChanged(nameof(AltFieldName));
            }
        }

        public int AltFieldNameMaxLength => ALT_FIELD_NAME_MAX_LENGTH;

        [DataMember]
        public string SmartFieldName
        {
            get => _smartFieldName;
            set
            {
                // SmartFieldName is the only text property here that passes true as the fourth
                // argument to FpLib.ValidateString; the others pass false.
                _smartFieldName = FpLib.ValidateString(value, 0, SMART_FIELD_NAME_MAX_LENGTH, true,
                                                       nameof(SmartFieldName));
                OnPropertyChanged(nameof(SmartFieldName));
            }
        }


        public int SmartFieldNameMaxLength => SMART_FIELD_NAME_MAX_LENGTH;

        [DataMember]
        public int FieldDefId
        {
            get => _fieldDefId;
            set
            {
                _fieldDefId = value;
                OnPropertyChanged(nameof(FieldDefId));
            }
        }

        /// <summary>
        /// A decimal, unlike FieldDefId and SectionId, and matched by the decimal FormIfYesOrPop
        /// and FormIfNoOrEmpty targets.
        /// </summary>
        [DataMember]
        public decimal FormDefId
        {
            get => _formDefId;
            set
            {
                _formDefId = value;
                OnPropertyChanged(nameof(FormDefId));
            }
        }

        [DataMember]
        public int SectionId
        {
            get => _sectionId;
            set
            {
                _sectionId = value;
                OnPropertyChanged(nameof(SectionId));
            }
        }

        [DataMember]
        public int WorkflowStage
        {
            get => _workflowStage;
            set
            {
                _workflowStage = value;
                OnPropertyChanged(nameof(WorkflowStage));
            }
        }

        [DataMember]
        public int DisplayOrderId
        {
            get => _displayOrderId;
            set
            {
                _displayOrderId = value;
                OnPropertyChanged(nameof(DisplayOrderId));
            }
        }

        [DataMember]
        public string Prompt
        {
            get => _prompt;
            set
            {
                _prompt = FpLib.ValidateString(value, 0, PROMPT_MAX_LENGTH, false, nameof(Prompt));
                OnPropertyChanged(nameof(Prompt));
            }
        }

        [DataMember]
        public string SubPrompt
        {
            get => _subPrompt;
            set
            {
                _subPrompt = FpLib.ValidateString(value, 0, SUBPROMPT_MAX_LENGTH, false,
                                                  nameof(SubPrompt));
                OnPropertyChanged(nameof(SubPrompt));
            }
        }

        public int PromptMaxLength => PROMPT_MAX_LENGTH;

        /// <summary>
        /// Flow targets: these ids and the FormIf properties below are stored as given, with no
        /// check that the referenced field or form exists.
        /// </summary>
        [DataMember]
        public int NextYesOrPopId
        {
            get => _nextYesOrPopId;
            set
            {
                _nextYesOrPopId = value;
                OnPropertyChanged(nameof(NextYesOrPopId));
            }
        }

        [DataMember]
        public int NextNoOrEmptyId
        {
            get => _nextNoOrEmptyId;
            set
            {
                _nextNoOrEmptyId = value;
                OnPropertyChanged(nameof(NextNoOrEmptyId));
            }
        }

        [DataMember]
        public decimal FormIfYesOrPop
        {
            get => _formIfYesOrPop;
            set
            {
                _formIfYesOrPop = value;
                OnPropertyChanged(nameof(FormIfYesOrPop));
            }
        }

        [DataMember]
        public decimal FormIfNoOrEmpty
        {
            get => _formIfNoOrEmpty;
            set
            {
                _formIfNoOrEmpty = value;
                OnPropertyChanged(nameof(FormIfNoOrEmpty));
            }
        }
        [DataMember]
        public int RepeatingMax
        {
            get => _repeatingMax;
            set
            {
                // Bounds passed to FpLib.ValidateInt are the literals 1 and 100000, so zero or
                // negative repeat counts fall outside the accepted range.
                _repeatingMax = FpLib.ValidateInt(value, 1, 100000, nameof(RepeatingMax));
                OnPropertyChanged(nameof(RepeatingMax));
            }
        }

        [DataMember]
        public int RepeatingMin
        {
            get => _repeatingMin;
            set
            {
                // Validated on its own with the same 1 to 100000 bounds; the setter does not
                // compare it with RepeatingMax.
                _repeatingMin = FpLib.ValidateInt(value, 1, 100000, nameof(RepeatingMin));
                OnPropertyChanged(nameof(RepeatingMin));
            }
        }

        [DataMember]
        public bool RepeatingLock
        {
            get => _repeatingLock;
            set
            {
                _repeatingLock = value;
                OnPropertyChanged(nameof(RepeatingLock));
            }
        }

        [DataMember]
        public bool IsClonableFrom
        {
            get => _isClonableFrom;
            set
            {
                _isClonableFrom = value;
                OnPropertyChanged(nameof(IsClonableFrom));
            }
        }

        [DataMember]
        public bool IsClonableTo
        {
            get => _isClonableTo;
            set
            {
                _isClonableTo = value;
                OnPropertyChanged(nameof(IsClonableTo));
            }
        }

        [DataMember]
        public bool IsMandatory
        {
            get => _isMandatory;
            set
            {
                _isMandatory = value;
                OnPropertyChanged(nameof(IsMandatory));
            }
        }

        [DataMember]
        public bool IsReadOnly
        {
            get => _isReadOnly;
            set
            {
                // Without a data definition or field type there is nothing to check against, so
                // any value is accepted.
                if ((DataDef?.FieldTypeDef != null))
                {
                    // Only a change to false on an always-read-only field type is rejected. For
                    // example, setting true always passes, and setting false passes when
                    // IsAlwaysReadOnly is false or FieldTypeDef is null.
                    if ((DataDef?.FieldTypeDef.IsAlwaysReadOnly ?? false) && !value)
                    {
                        // The exception is thrown before the field changes, so _isReadOnly keeps
                        // its previous value and no PropertyChanged is raised.
                        throw new InvalidOperationException("Attempting to set FpFieldDef.IsReadOnly to false when underlying FpFieldTypeDef.IsAlwaysReadOnly is true");
                    }
                }
                _isReadOnly = value;
                OnPropertyChanged(nameof(IsReadOnly));
            }
        }

        public bool IsInSummary
        {
            get => _isInSummary;
            set
            {
                _isInSummary = value;
                OnPropertyChanged(nameof(IsInSummary));
            }
        }

        [DataMember]
        public VisibleMode Visibility
        {
            get => _visibility;
            set
            {
                _visibility = value;
                OnPropertyChanged(nameof(Visibility));
            }
        }

        [DataMember]
        public CloneMode CloneMode
        {
            get => _cloneMode;
            set
            {
                _cloneMode = value;
                OnPropertyChanged(nameof(CloneMode));
            }
        }

        [DataMember]
        public int UiControlTop
        {
            get => _uiControlTop;
            set
            {
                _uiControlTop = value;
                OnPropertyChanged(nameof(UiControlTop));
            }
        }

        [DataMember]
        public int UiControlLeft
        {
            get => _uiControlLeft;
            set
            {
                _uiControlLeft = value;
                OnPropertyChanged(nameof(UiControlLeft));
            }
        }

        [DataMember]
        public int UiControlWidth
        {
            get => _uiControlWidth;
            set
            {
                // Uses the public UI_CONTROL_WIDTH_PX_MIN and UI_CONTROL_WIDTH_PX_MAX constants,
                // so 0 and 5000 both lie within the accepted range.
                _uiControlWidth = FpLib.ValidateInt(value, UI_CONTROL_WIDTH_PX_MIN, UI_CONTROL_WIDTH_PX_MAX,
                                                    nameof(UiControlWidth));
                OnPropertyChanged(nameof(UiControlWidth));
            }
        }

        public int UiControlWidthMax => UI_CONTROL_WIDTH_PX_MAX;
        public int UiControlWidthMin => UI_CONTROL_WIDTH_PX_MIN;

        [DataMember]
        public int UiControlHeight
        {
            get => _uiControlHeight;
            set
            {
                _uiControlHeight = FpLib.ValidateInt(value, UI_CONTROL_HEIGHT_PX_MIN, UI_CONTROL_HEIGHT_PX_MAX,
                                                     nameof(UiControlHeight));
                OnPropertyChanged(nameof(UiControlHeight));
            }
        }

        public int UiControlHeightMax => UI_CONTROL_HEIGHT_PX_MAX;
        public int UiControlHeightMin => UI_CONTROL_HEIGHT_PX_MIN;

        [DataMember]
        public int UiControlPromptWidth
        {
            get => _uiControlPromptWidth;
            set
            {
                // Prompt width shares the control width's 5000-pixel ceiling, with a literal
                // minimum of 0.
                _uiControlPromptWidth = FpLib.ValidateInt(value, 0, UI_CONTROL_WIDTH_PX_MAX,
                                                          nameof(UiControlPromptWidth));
                OnPropertyChanged(nameof(UiControlPromptWidth));
            }
        }

        [DataMember]
        public string UiControlPromptFont
        {
            get => _uiControlPromptFont;
            set
            {
                // Minimum length 1, unlike the text properties that allow 0, so an empty font
                // string does not meet the check; the same bounds apply to UiControlTextFont.
                _uiControlPromptFont = FpLib.ValidateString(value, 1, UI_CONTROL_PROMPT_FONT_MAX_LENGTH, false,
                                                            nameof(UiControlPromptFont));
                OnPropertyChanged(nameof(UiControlPromptFont));
            }
        }

        public int UiControlPromptFontMaxLength => UI_CONTROL_PROMPT_FONT_MAX_LENGTH;

        [DataMember]
        public PromptAlign UiControlPromptAlign
        {
            get => _uiControlPromptAlign;
            set
            {
                _uiControlPromptAlign = value;
                OnPropertyChanged(nameof(UiControlPromptAlign));
            }
        }

        [DataMember]
        public PromptPosition UiControlPromptPosition
        {
            get => _uiControlPromptPosition;
            set
            {
                _uiControlPromptPosition = value;
                OnPropertyChanged(nameof(UiControlPromptPosition));
            }
        }

        [DataMember]
        public string UiControlTextFont
        {
            get => _uiControlTextFont;
            set
            {
                _uiControlTextFont = FpLib.ValidateString(value, 1, UI_CONTROL_TEXT_FONT_MAX_LENGTH, false,
                                                          nameof(UiControlTextFont));
                OnPropertyChanged(nameof(UiControlTextFont));
            }
        }

        public int UiControlTextFontMaxLength => UI_CONTROL_TEXT_FONT_MAX_LENGTH;

        #endregion Properties

        #region IComparable implementation

        /// <inheritdoc />
        public int CompareTo(object obj)
        {
            // Any instance sorts after null, which keeps sorting stable when a list holds null
            // entries.
            if (obj == null)
                return 1;

            // Accepts any IFpFieldDef implementation, not only FpFieldDef, and compares by
            // FieldDefId alone.
            var fpFieldDef = obj as IFpFieldDef;
            if (fpFieldDef != null)
            {
                // The sign of the difference gives the result. For example, ids 5 and 9 give -4
                // and return -1, equal ids return 0, and 9 against 5 returns 1.
                var diff = this.FieldDefId - fpFieldDef.FieldDefId;

                if (diff < 0)
                    return -1;
                if (diff == 0)
                    return 0;
                return 1;
            }

            // Objects that are neither null nor IFpFieldDef cannot be ordered, so an
            // ArgumentException is thrown.
            throw new ArgumentException();
        }

        #endregion IComparable implementation

        #region Notification/Event support

        /// <summary>
        /// Every setter calls this after storing its value, so handlers read the new value. It runs
        /// even when the value is unchanged.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            // The null-conditional call makes notification a no-op when nothing has subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion Notification/Event support
    }
}
