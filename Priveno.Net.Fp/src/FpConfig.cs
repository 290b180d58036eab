/*
 * Holds one configuration snapshot for the Fp system: its validity dates, version, type and
 * description, server, database and system identity, a logo string, and the lists of form
 * definitions, data definitions, categories, settings and list items. Each instance property
 * setter stores its value and then raises PropertyChanged with the property's name. Strings and
 * date-times pass through FpLib validation before they are stored, so bound views see every
 * assignment. Static properties build shared catalogs of field types, setting templates,
 * fingerprint presets and smart fields on first read and return the same cached list afterwards.
 * AddRequiredAppSettings uses the setting templates to fill in settings a configuration lacks, and
 * the Export properties present the same data through the export interfaces.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp {

    /// <summary>
    /// DataContract plus KnownType lets DataContractSerializer resolve the listed concrete classes
    /// when they sit behind the interface-typed members. Only members marked DataMember are
    /// written, so the MaxLength helpers, the Export views and the static catalogs are left out of
    /// the serialized form.
    /// </summary>
    [DataContract]
    [KnownType(typeof(FpFormDef))]
    [KnownType(typeof(FpSetting))]
    [KnownType(typeof(FpDateTime))]
    [KnownType(typeof(FpCategory))]
    [Serializable()]
    public sealed class FpConfig : FpBase, IFpConfig, IFpExportConfig, INotifyPropertyChanged {

        /// <summary>
        /// Raised by OnPropertyChanged after a setter has stored its new value; the in-place list
        /// clearing in ClearData does not raise it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The type, description, server, database and system limits are passed to
        /// FpLib.ValidateString by the matching setters and exposed again through the MaxLength
        /// instance properties.
        /// </summary>
        public const int CONFIG_DATA_VERSION_MAX_LENGTH = 50;
        public const int CONFIG_TYPE_MAX_LENGTH = 50;
        public const int CONFIG_DATA_DESCRIPTION_MAX_LENGTH = 200;
        public const int SERVER_NAME_MAX_LENGTH = 50;
        public const int DATABASE_NAME_MAX_LENGTH = 50;
        public const int SYSTEM_NAME_MAX_LENGTH = 50;

        /// <summary>
        /// Date-time fields start as UTC-kind FpDateTime values, the same defaults ClearData
        /// restores.
        /// </summary>
        private IFpDateTime _configDateTime = new FpDateTime(DateTimeKind.Utc);
        private IFpDateTime _configValidFrom = new FpDateTime(DateTimeKind.Utc);
        private IFpDateTime _configValidTo = new FpDateTime(DateTimeKind.Utc);
        private decimal _configDataVersion;
        private string _configType = "";
        private string _configDataDescription = "";

        /// <summary>
        /// The parameterless constructor creates these lists empty. The two-argument constructor
        /// sets only form definitions and settings and leaves the rest null.
        /// </summary>
        private List<IFpFormDef> _formDefs;
        private List<IFpSetting> _appSettings;
        private List<IFpDataDef> _dataDefs;
        private List<IFpCategory> _formCategories;
        private List<IFpListItem> _rejectReasons;
        private List<IFpListItem> _abandonReasons;
        private List<IFpListItem> _availabilityStates;
        private bool _isUserAvailabilityFeatureOn;

        private string _serverName = "";
        private string _databaseName = "";
        private string _systemName = "";
        private int _systemId;

        private string _logoBase64 = "";

        /// <summary>
        /// Static caches behind the catalog properties below; they are filled on first access and
        /// then shared by every FpConfig instance.
        /// </summary>
        private static List<IFpFieldTypeDef> _fieldTypeDefs;
        private static List<IFpSettingTemplate> _settingTemplates;
        private static List<IFpListItem> _defaultFingerprintPresets;
        private static List<FpSmartFieldDef> _smartFieldDefs;

        /// <summary>
        /// Starts every list empty through the property setters, so ClearData and the Export views
        /// can work on them without null checks.
        /// </summary>
        public FpConfig() {
            FormDefs = new List<IFpFormDef>();
            AppSettings = new List<IFpSetting>();
            DataDefs = new List<IFpDataDef>();
            FormCategories = new List<IFpCategory>();
            RejectReasons = new List<IFpListItem>();
            AbandonReasons = new List<IFpListItem>();
            UserAvailabilityStates = new List<IFpListItem>();
        }

        /// <summary>
        /// Adopts the caller's two lists as they are, so later changes through this object, such as
        /// ClearData or AddRequiredAppSettings, act on the caller's list instances. DataDefs,
        /// FormCategories and the reason and availability lists stay null and must be assigned
        /// before the Export views read them.
        /// </summary>
        public FpConfig(List<IFpFormDef> formDefs, List<IFpSetting> appSettings) {
            FormDefs = formDefs;
            AppSettings = appSettings;
        }

        [DataMember]
        public IFpDateTime ConfigDateTime {
            get { return _configDateTime; }
            set {
                // Stores the value returned by FpLib.ValidateFpDateTimeAbsolute, checked against
                // the full UTC minimum-to-maximum range, rather than the raw argument; the event
                // fires only after the field holds it.
                _configDateTime = FpLib.ValidateFpDateTimeAbsolute(value, FpLib.UtcMinValue(), FpLib.UtcMaxValue(), true, "ConfigDateTime");
                OnPropertyChanged("ConfigDateTime");
            }
        }

        [DataMember]
        public IFpDateTime ConfigValidFrom {
            get { return _configValidFrom; }
            set {
                // Validated on its own with the same range as ConfigDateTime; the order of
                // ValidFrom and ValidTo is not compared here.
                _configValidFrom = FpLib.ValidateFpDateTimeAbsolute(value, FpLib.UtcMinValue(), FpLib.UtcMaxValue(), true, "ConfigValidFrom");
                OnPropertyChanged("ConfigValidFrom");
            }
        }

        [DataMember]
        public IFpDateTime ConfigValidTo {
            get { return _configValidTo; }
            set {
                _configValidTo = FpLib.ValidateFpDateTimeAbsolute(value, FpLib.UtcMinValue(), FpLib.UtcMaxValue(), true, "ConfigValidTo");
                OnPropertyChanged("ConfigValidTo");
            }
        }

        [DataMember]
        public decimal ConfigDataVersion {
            get { return _configDataVersion; }
            set {
                // Stored without validation; any decimal is accepted, including zero, which is the
                // value ClearData sets.
                _configDataVersion = value;
                OnPropertyChanged("ConfigDataVersion");
            }
        }

        [DataMember]
        public string ConfigType {
            get { return _configType; }
            set {
                // The value kept is whatever ValidateString returns for the bounds 0 and
                // CONFIG_TYPE_MAX_LENGTH (50), not necessarily the argument itself.
                _configType = FpLib.ValidateString(value, 0, CONFIG_TYPE_MAX_LENGTH, false, "ConfigType");
                OnPropertyChanged("ConfigType");
            }
        }
        /// <summary>
        /// Reports the same limit the setter passes to validation, as an instance property.
        /// </summary>
        public int ConfigTypeMaxLength { get { return CONFIG_TYPE_MAX_LENGTH; } }

        [DataMember]
        public string ConfigDataDescription {
            get { return _configDataDescription; }
            set {
                // Same pattern as ConfigType, with the longer bound
                // CONFIG_DATA_DESCRIPTION_MAX_LENGTH (200).
                _configDataDescription = FpLib.ValidateString(value, 0, CONFIG_DATA_DESCRIPTION_MAX_LENGTH, false, "ConfigDataDescription");
                OnPropertyChanged("ConfigDataDescription");
            }
        }
        public int ConfigDataDescriptionMaxLength { get { return CONFIG_DATA_DESCRIPTION_MAX_LENGTH; } }

        [DataMember]
        public string ServerName {
            get { return _serverName; }
            set {
                // Server, database and system names share one pattern: each is validated against
                // its own 50-character constant, stored, then announced.
                _serverName = FpLib.ValidateString(value, 0, SERVER_NAME_MAX_LENGTH, false, "ServerName");
                OnPropertyChanged("ServerName");
            }
        }
        public int ServerNameMaxLength { get { return SERVER_NAME_MAX_LENGTH; } }

        [DataMember]
        public string DatabaseName {
            get { return _databaseName; }
            set {
                _databaseName = FpLib.ValidateString(value, 0, DATABASE_NAME_MAX_LENGTH, false, "DatabaseName");
                OnPropertyChanged("DatabaseName");
            }
        }
        public int DatabaseNameMaxLength { get { return DATABASE_NAME_MAX_LENGTH; } }

        [DataMember]
        public string SystemName {
            get { return _systemName; }
            set {
                _systemName = FpLib.ValidateString(value, 0, SYSTEM_NAME_MAX_LENGTH, false, "SystemName");
                OnPropertyChanged("SystemName");
            }
        }
        public int SystemNameMaxLength { get { return SYSTEM_NAME_MAX_LENGTH; } }

        [DataMember]
        public int SystemId {
            get { return _systemId; }
            set {
                // Stored as given with no range check; ClearData does not reset it.
                _systemId = value;
                OnPropertyChanged("SystemId");
            }
        }


        [DataMember]
        public List<IFpDataDef> DataDefs {
            get { return _dataDefs; }
            set {
                // List setters replace the reference without copying or validating, and a null is
                // stored as is. Adding to or removing from the list afterwards raises no event,
                // because only reassignment reaches OnPropertyChanged.
                _dataDefs = value;
                OnPropertyChanged("DataDefs");
            }
        }

        [DataMember]
        public List<IFpFormDef> FormDefs {
            get { return _formDefs; }
            set {
                _formDefs = value;
                OnPropertyChanged("FormDefs");
            }
        }

        [DataMember]
        public List<IFpCategory> FormCategories {
            get { return _formCategories; }
            set {
                _formCategories = value;
                OnPropertyChanged("FormCategories");
            }
        }

        [DataMember]
        public List<IFpListItem> RejectReasons {
            get { return _rejectReasons; }
            set {
                _rejectReasons = value;
                OnPropertyChanged("RejectReasons");
            }
        }

        [DataMember]
        public List<IFpListItem> AbandonReasons {
            get { return _abandonReasons; }
            set {
                _abandonReasons = value;
                OnPropertyChanged("AbandonReasons");
            }
        }

        [DataMember]
        public List<IFpListItem> UserAvailabilityStates {
            // Backed by _availabilityStates; OnPropertyChanged reports the property name
            // UserAvailabilityStates, not the field name.
            get { return _availabilityStates; }
            set {
                _availabilityStates = value;
                OnPropertyChanged("UserAvailabilityStates");
            }
        }


        [DataMember]
        public bool IsUserAvailabilityFeatureOn {
            get { return _isUserAvailabilityFeatureOn; }
            set {
                // Stored independently of UserAvailabilityStates; turning it on or off does not
                // touch that list, and ClearData leaves it unchanged.
                _isUserAvailabilityFeatureOn = value;
                OnPropertyChanged("IsUserAvailabilityFeatureOn");
            }
        }

        [DataMember]
        public List<IFpSetting> AppSettings {
            get { return _appSettings; }
            set {
                _appSettings = value;
                OnPropertyChanged("AppSettings");
            }
        }

        [DataMember]
        public string LogoBase64 {
            get { return _logoBase64; }
            set {
                // Stored without ValidateString or a length limit, unlike the other string
                // properties; ClearData leaves it unchanged.
                _logoBase64 = value;
                OnPropertyChanged("LogoBase64");
            }
        }

        /// <summary>
        /// Resets the identity and date fields through their setters, so each value goes through
        /// the same validation and raises PropertyChanged once per property. DataDefs,
        /// FormCategories, the reason and availability lists, SystemId, IsUserAvailabilityFeatureOn
        /// and LogoBase64 are left as they were.
        /// </summary>
        public void ClearData() {
            ConfigDateTime = new FpDateTime(DateTimeKind.Utc);
            ConfigValidFrom = new FpDateTime(DateTimeKind.Utc);
            ConfigValidTo = new FpDateTime(DateTimeKind.Utc);
            ConfigDataVersion = 0;
            ConfigType = String.Empty;
            ConfigDataDescription = String.Empty;
            ServerName = String.Empty;
            DatabaseName = String.Empty;
            SystemName = String.Empty;

            // Emptied in place rather than replaced, so any caller sharing these list instances
            // sees them emptied and no PropertyChanged is raised. Both lists must be non-null
            // here, or Clear throws NullReferenceException.
            FormDefs.Clear();
            AppSettings.Clear();
        }

        /// <summary>
        /// Returns how many settings were added, not the final count. Example: with AppSettings
        /// holding only WeedingDays, the two Yes/No templates are missing, two FpSetting objects
        /// are created from them and 2 is returned; a second call then returns 0. Existing settings
        /// keep their current values.
        /// </summary>
        public int AddRequiredAppSettings() {
            // A null list is replaced first, which raises PropertyChanged, so the loop below has a
            // list to add to.
            if (AppSettings == null) {
                AppSettings = new List<IFpSetting>();
            }
            int settingsAdded = 0;
            // Ensure missing settings are filled in with default values
            foreach (IFpSettingTemplate st in SettingTemplates) {
                // A template counts as present when any existing setting's SettingName equals its
                // SettingName under ==; only the name is compared, not the type or value.
                if (AppSettings.Where(a => a.SettingName == st.SettingName).Count() == 0) {
                    IFpSetting toAdd = new FpSetting(st);
                    AppSettings.Add(toAdd);
                    settingsAdded++;
                }
            }
            // Sorts the whole list with List.Sort's default comparer for the element type,
            // including entries that were already present, and does so even when nothing was
            // added. The field and AppSettings refer to the same list at this point.
            _appSettings.Sort();
            return settingsAdded;
        }

        [IgnoreDataMember]
        public static List<IFpFieldTypeDef> FieldTypeDefs {
            get {
                // Built on the first read and kept in the static field, so every caller receives
                // the same list object and any change made to it is seen by later readers.
                if(_fieldTypeDefs == null) {
                    List<IFpFieldTypeDef> ftds = new List<IFpFieldTypeDef>();
                    // Address is one of three entries that carry their own setting templates,
                    // alongside Date and TextVersioned; the others pass none.
                    ftds.Add(new FpFieldTypeDef("Address", 500, 60, 1, 255, false, false, false, new List<IFpSettingTemplate>() { new FpSettingTemplate(SettingType.Text, "ServerUrl", 100, "http://urlhere") }));
                    // Each List template's default value appears in its own choice list. For
                    // example, MaxDaysAgo defaults to "50000", the last choice. Keep the default
                    // inside the list when editing choices.
                    ftds.Add(new FpFieldTypeDef("Date", 500, 0, 1, 255, false, false, false, new List<IFpSettingTemplate>() { new FpSettingTemplate(SettingType.List, "MaxDaysAgo", 5, "50000", "", new string[] { "0", "1", "2", "7", "30", "90", "365", "3650", "36500", "50000" }), new FpSettingTemplate(SettingType.List, "MaxDaysInFuture", 5, "50000", "", new string[] { "0", "1", "2", "7", "30", "90", "365", "3650", "36500", "50000" }), new FpSettingTemplate(SettingType.Date, "MinDate", 30, "", "Minimum valid date"), new FpSettingTemplate(SettingType.Date, "MaxDate", 30, "", "Maximum valud date") }));
                    ftds.Add(new FpFieldTypeDef("Fingerprint", 500, 250, 1, 255, true, true, false));
                    ftds.Add(new FpFieldTypeDef("Image", 500, 250, 1, 255, false, true, false));
                    ftds.Add(new FpFieldTypeDef("ImageEmbedded", 500, 250, 1, 255, false, false, true));
                    ftds.Add(new FpFieldTypeDef("Audio", 500, 100, 1, 255, false, true, false));
                    ftds.Add(new FpFieldTypeDef("Label", 250, 25, 1, 255, false, false, false));
                    ftds.Add(new FpFieldTypeDef("List", 500, 0, 1, 255, true, false, false));
                    ftds.Add(new FpFieldTypeDef("RichList", 500, 0, 1, 255, true, false, false));
                    ftds.Add(new FpFieldTypeDef("FlagList", 500, 0, 1, 255, true, false, false));
                    ftds.Add(new FpFieldTypeDef("Password", 500, 0, 1, 255, false, false, false));
                    ftds.Add(new FpFieldTypeDef("Signature", 700, 140, 50000, 200000, false, true, false));
                    ftds.Add(new FpFieldTypeDef("SubForm", 500, 0, 1, 255, false, false, false));
                    ftds.Add(new FpFieldTypeDef("InlineSubForm", 500, 0, 1, 255, false, false, false));
                    ftds.Add(new FpFieldTypeDef("Smart", 500, 0, 1, 255, false, false, false));
                    ftds.Add(new FpFieldTypeDef("SmartFingerprint", 500, 0, 1, 255, false, false, false));
                    ftds.Add(new FpFieldTypeDef("Hyperlink", 500, 0, 1, 255, true, false, false));
                    ftds.Add(new FpFieldTypeDef("Location", 500, 250, 1, 10000, false, false, false));
                    ftds.Add(new FpFieldTypeDef("Text", 500, 0, 1, 255, true, false, false));
                    // MaxEditLength defaults to "1200", the first of its choices. MaxLineLength is
                    // a Numeric setting stored as the string "80".
                    ftds.Add(new FpFieldTypeDef("TextVersioned", 700, 600, 5000, 200000, true, false, false, new List<IFpSettingTemplate>() { new FpSettingTemplate(SettingType.Numeric, "MaxLineLength", 4, "80"), new FpSettingTemplate(SettingType.Text, "PreTypedDeclaration", 5000), new FpSettingTemplate(SettingType.List, "MaxEditLength", 6, "1200", "", new string[] { "1200", "12000", "120000" }) }));
                    // TextReadonly passes null for its setting templates plus one extra trailing
                    // argument set to true, the only entry here that supplies that argument.
                    ftds.Add(new FpFieldTypeDef("TextReadonly", 500, 0, 1, 255, true, false, false, null, true));
                    ftds.Add(new FpFieldTypeDef("Time", 500, 0, 1, 255, false, false, false));
                    ftds.Add(new FpFieldTypeDef("YesNo", 500, 0, 1, 255, false, false, false));
                    // The cache field is assigned only once the list is complete, after all
                    // entries are added.
                    _fieldTypeDefs = ftds;
                }
                return _fieldTypeDefs;
            }
        }

        [IgnoreDataMember]
        public static List<IFpSettingTemplate> SettingTemplates {
            get {
                // AddRequiredAppSettings reads this list. Adding a template here makes every later
                // call add a setting with that name to any configuration lacking one.
                if( _settingTemplates == null) {
                    List<IFpSettingTemplate> ts = new List<IFpSettingTemplate>();
                    // Each List template's default is one of its own choices: No here and Yes on
                    // the next line.
                    ts.Add(new FpSettingTemplate(SettingType.List, "BackgroundLocationEnabled", 3, "No", "Whether to allow background user location tracking feature", new string[] { "Yes", "No" }));
                    ts.Add(new FpSettingTemplate(SettingType.List, "PushNotificationsEnabled", 3, "Yes", "Whether to allow the client to register for push notifications", new string[] { "Yes", "No" }));
                    // Setting values are held as strings even for Numeric settings. This default
                    // is the text "7".
                    ts.Add(new FpSettingTemplate(SettingType.Numeric, "WeedingDays", 3, "7", "The number of days to wait before weeding sync-ed tasks", null));
                    _settingTemplates = ts;
                }
                return _settingTemplates;
            }
        }

        [IgnoreDataMember]
        public static List<IFpListItem> DefaultFingerprintPresets {
            get {
                if (_defaultFingerprintPresets == null) {
                    // Ten presets in list order from left thumb to right little finger. The last
                    // argument runs 0 through 9 in that order, and the codes run L1 to L5, then R1
                    // to R5.
                    _defaultFingerprintPresets = new List<IFpListItem>() {
                            new FpListItem("Fingerprint", "Left Thumb", "Left Thumb", "L1", 0, 0),
                            new FpListItem("Fingerprint", "Left Forefinger", "Left Forefinger", "L2", 0, 1),
                            new FpListItem("Fingerprint", "Left Middle Finger", "Left Middle Finger", "L3", 0, 2),
                            new FpListItem("Fingerprint", "Left Ring Finger", "Left Ring Finger", "L4", 0, 3),
                            new FpListItem("Fingerprint", "Left Little Finger","Left Little Finger", "L5", 0, 4),
                            new FpListItem("Fingerprint", "Right Thumb", "Right Thumb", "R1", 0, 5),
                            new FpListItem("Fingerprint", "Right Forefinger", "Right Forefinger", "R2", 0, 6),
                            new FpListItem("Fingerprint", "Right Middle Finger","Right Middle Finger", "R3", 0, 7),
                            new FpListItem("Fingerprint", "Right Ring Finger","Right Ring Finger", "R4", 0, 8),
                            new FpListItem("Fingerprint", "Right Little Finger","Right Little Finger", "R5", 0, 9)
                        };
                }
                return _defaultFingerprintPresets;
            }
        }

        [IgnoreDataMember]
        public static List<FpSmartFieldDef> SmartFieldDefs {
            get {
                if (_smartFieldDefs == null) {
                    // Thirteen AnylineDriversLicence entries, one AnylineVRM entry and thirteen
                    // AnylinePassport entries, each DataName prefixed with its source's name. Each
                    // source has exactly one IsPrimary entry: the two DocumentNumber fields and
                    // AnylineVRM.Result. Every name ending in Object is shown in the app designer
                    // but not the client. The plain DateOf forms show in the client, and both
                    // plain DateOfBirth entries are hidden from the designer.
                    _smartFieldDefs = new List<FpSmartFieldDef>() {
                        new FpSmartFieldDef() {DataName = "AnylineDriversLicence.Authority", SmartFieldSource = SmartFieldSource.AnylineDriversLicence, ShowInAppDesigner = true, ShowInClient = true },
                        new FpSmartFieldDef() {DataName = "AnylineDriversLicence.Categories", SmartFieldSource = SmartFieldSource.AnylineDriversLicence, ShowInAppDesigner = true, ShowInClient = true },
                        new FpSmartFieldDef() {DataName = "AnylineDriversLicence.DateOfBirth", SmartFieldSource = SmartFieldSource.AnylineDriversLicence, ShowInAppDesigner = false, ShowInClient = true },
                        new FpSmartFieldDef() {DataName = "AnylineDriversLicence.DateOfBirthObject", SmartFieldSource = SmartFieldSource.AnylineDriversLicence, ShowInAppDesigner = true, ShowInClient = false },
                        new FpSmartFieldDef() {DataName = "AnylineDriversLicence.DateOfExpiry", SmartFieldSource = SmartFieldSource.AnylineDriversLicence, ShowInAppDesigner = true, ShowInClient = true },
                        new FpSmartFieldDef() {DataName = "AnylineDriversLicence.DateOfExpiryObject", SmartFieldSource = SmartFieldSource.AnylineDriversLicence, ShowInAppDesigner = true, ShowInClient = false },
                        new FpSmartFieldDef() {DataName = "AnylineDriversLicence.DateOfIssue", SmartFieldSource = SmartFieldSource.AnylineDriversLicence, ShowInAppDesigner = true, ShowInClient = true },
                        new FpSmartFieldDef() {DataName = "AnylineDriversLicence.DateOfIssueObject", SmartFieldSource = SmartFieldSource.AnylineDriversLicence, ShowInAppDesigner = true, ShowInClient = false },
                        new FpSmartFieldDef() {DataName = "AnylineDriversLicence.DayOfBirth", SmartFieldSource = SmartFieldSource.AnylineDriversLicence, ShowInAppDesigner = true, ShowInClient = false },
                        new FpSmartFieldDef() {DataName = "AnylineDriversLicence.DocumentNumber", SmartFieldSource = SmartFieldSource.AnylineDriversLicence, ShowInAppDesigner = true, ShowInClient = true, IsPrimary = true },
                        new FpSmartFieldDef() {DataName = "AnylineDriversLicence.GivenNames", SmartFieldSource = SmartFieldSource.AnylineDriversLicence, ShowInAppDesigner = true, ShowInClient = true },
                        new FpSmartFieldDef() {DataName = "AnylineDriversLicence.PlaceOfBirth", SmartFieldSource = SmartFieldSource.AnylineDriversLicence, ShowInAppDesigner = true, ShowInClient = false },
                        new FpSmartFieldDef() {DataName = "AnylineDriversLicence.Surname", SmartFieldSource = SmartFieldSource.AnylineDriversLicence, ShowInAppDesigner = true, ShowInClient = true },

                        new FpSmartFieldDef() {DataName = "AnylineVRM.Result", SmartFieldSource = SmartFieldSource.AnylineVRM, ShowInAppDesigner = true, ShowInClient = true, IsPrimary = true },

                        new FpSmartFieldDef() {DataName = "AnylinePassport.DateOfBirth", SmartFieldSource = SmartFieldSource.AnylinePassport, ShowInAppDesigner = false, ShowInClient = true },
                        new FpSmartFieldDef() {DataName = "AnylinePassport.DateOfBirthObject", SmartFieldSource = SmartFieldSource.AnylinePassport, ShowInAppDesigner = true, ShowInClient = false },
                        new FpSmartFieldDef() {DataName = "AnylinePassport.DateOfExpiry", SmartFieldSource = SmartFieldSource.AnylinePassport, ShowInAppDesigner = true, ShowInClient = true },
                        new FpSmartFieldDef() {DataName = "AnylinePassport.DateOfExpiryObject", SmartFieldSource = SmartFieldSource.AnylinePassport, ShowInAppDesigner = true, ShowInClient = false },
                        new FpSmartFieldDef() {DataName = "AnylinePassport.DocumentNumber", SmartFieldSource = SmartFieldSource.AnylinePassport, ShowInAppDesigner = true, ShowInClient = true, IsPrimary = true },
                        new FpSmartFieldDef() {DataName = "AnylinePassport.GivenNames", SmartFieldSource = SmartFieldSource.AnylinePassport, ShowInAppDesigner = true, ShowInClient = true },
                        new FpSmartFieldDef() {DataName = "AnylinePassport.IssuingCountryCode", SmartFieldSource = SmartFieldSource.AnylinePassport, ShowInAppDesigner = true, ShowInClient = true },
                        new FpSmartFieldDef() {DataName = "AnylinePassport.MrzString", SmartFieldSource = SmartFieldSource.AnylinePassport, ShowInAppDesigner = true, ShowInClient = false },
                        new FpSmartFieldDef() {DataName = "AnylinePassport.NationalityCountryCode", SmartFieldSource = SmartFieldSource.AnylinePassport, ShowInAppDesigner = true, ShowInClient = true },
                        new FpSmartFieldDef() {DataName = "AnylinePassport.Sex", SmartFieldSource = SmartFieldSource.AnylinePassport, ShowInAppDesigner = true, ShowInClient = true },
                        new FpSmartFieldDef() {DataName = "AnylinePassport.Surname", SmartFieldSource = SmartFieldSource.AnylinePassport, ShowInAppDesigner = true, ShowInClient = true },
                        new FpSmartFieldDef() {DataName = "AnylinePassport.VizDateOfIssue", SmartFieldSource = SmartFieldSource.AnylinePassport, ShowInAppDesigner = true, ShowInClient = true },
                        new FpSmartFieldDef() {DataName = "AnylinePassport.VizDateOfIssueObject", SmartFieldSource = SmartFieldSource.AnylinePassport, ShowInAppDesigner = true, ShowInClient = false }
                    };
                }
                return _smartFieldDefs;
            }
        }

        private void OnPropertyChanged(string propertyName) {
            // Copies the delegate to a local before the null test, so a handler removed on another
            // thread between the test and the call cannot produce a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The three Export date properties unwrap the FpDateTime wrappers into plain DateTime
        /// values for IFpExportConfig, reading the current property each time.
        /// </summary>
        [IgnoreDataMember]
        public DateTime ExportConfigDateTime { get { return ConfigDateTime.DateTime; } }

        [IgnoreDataMember]
        public DateTime ExportConfigValidFrom { get { return ConfigValidFrom.DateTime; } }

        [IgnoreDataMember]
        public DateTime ExportConfigValidTo { get { return ConfigValidTo.DateTime; } }

        [IgnoreDataMember]
        public List<IFpExportDataDef> ExportDataDefs {
            get {
                // Cast is lazy and ToList enumerates it, so an element not implementing
                // IFpExportDataDef throws InvalidCastException on this read. Each read returns a
                // new list, so changing the result leaves DataDefs untouched, though the elements
                // themselves are shared.
                return DataDefs.Cast<IFpExportDataDef>().ToList();
            }
        }

        [IgnoreDataMember]
        public List<IFpExportCategory> ExportFormCategories {
            get {
                // Same pattern for categories. A null FormCategories, as left by the two-argument
                // constructor, makes Cast throw ArgumentNullException.
                return FormCategories.Cast<IFpExportCategory>().ToList();
            }
        }

        [IgnoreDataMember]
        public List<IFpExportFormDef> ExportFormDefs {
            get {
                // Same pattern for form definitions; elements must implement IFpExportFormDef or
                // the read throws.
                return FormDefs.Cast<IFpExportFormDef>().ToList();
            }
        }
    }
}
