/*
 * Represents one filled-in form instance. It keeps a copied form definition, a list of named text
 * properties and an ordered list of field objects. Each constructor writes the creation properties
 * through SetProp, builds the fields with MakeFields, moves the cursor to the first field, applies
 * the requested state, then applies skips and validation. ApplyFieldSkips marks the fields jumped
 * over by skip rules and rebuilds the filtered list, which navigation, validation and signature
 * binding all read. The AutoPopulate overloads copy values in from lists, API data, smart data,
 * properties, search results or another form. ChangeState enforces the allowed state transitions,
 * and the locking targets end in ForceLock, after which almost every mutator throws.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace Priveno.Net.Fp
{
    /// <summary>
    /// The KnownType list lets data-contract serialization resolve the concrete classes behind
    /// interface-typed members such as FormDef, FormProperties and Fields. Private fields without
    /// DataMember, such as the providers and the current field, are not serialized; PostDeserialize
    /// restores the providers.
    /// </summary>
    [DataContract]
    [KnownType(typeof(FpField))]
    [KnownType(typeof(FpProperty))]
    [KnownType(typeof(FpFormDef))]
    [KnownType(typeof(FpForm))]
    [KnownType(typeof(FpFormDef))]
    [KnownType(typeof(FpDateTime))]
    [Serializable]
    public sealed class FpForm : FpBase, IFpForm, IFpExportForm, INotifyPropertyChanged
    {
        // The field id values are needed for field skip functionality.  The target of the skip is not the FieldDefId value but FieldId values in IFpField.
        // Field id should always be incremented by 10000.   Adding the repeats requires to be increment sequentially 1,2,3,4 (hence repeat limit of 9) 
        // and an extra 10 for based on CloneMode.
        private const int FIELD_ID_INTERVAL = 10000;
        /// <summary>
        /// Refreshed to the inverse of the lock flag by the IsLocked setter during deserialization
        /// and by the IsLocked getter during serialization. Otherwise it keeps its initial true
        /// value.
        /// </summary>
        private bool _canSave = true;
        /// <summary>
        /// Holds the object returned by Copy for the definition passed in. MakeFields and the
        /// inline subform steps rewrite field def ids, skip targets and title slots through this
        /// reference, so the changes stay on this form's definition object.
        /// </summary>
        private IFpFormDef _formDef;
        /// <summary>
        /// Name/value list read by GetProp and written by SetProp. SetProp updates an existing
        /// entry in place, so each name normally appears once. Both methods look names up with
        /// SingleOrDefault, which throws if a name ever occurs twice.
        /// </summary>
        private List<IFpProperty> _formProperties;
        /// <summary>
        /// Holds every field instance, including skipped, invisible and repeated ones.
        /// GetRepeatingFieldId looks at the neighbouring entry in this list to find free id space,
        /// so AddRepeatingField sorts the list after every insert.
        /// </summary>
        private List<IFpField> _fields;
        /// <summary>
        /// The fields that are neither skipped nor invisible, rebuilt by SetFilteredFields. It
        /// stays null until ApplyFieldSkips or PostDeserialize first runs. GoToField,
        /// ValidateFields and GetBoundFields read only this list.
        /// </summary>
        private List<IFpField> _filteredFields;
        /// <summary>
        /// Set to true only by ForceLock or during deserialization. No shown code sets it back to
        /// false.
        /// </summary>
        private bool _isLocked;
        /// <summary>
        /// Written freely while the form is unlocked and during deserialization. After locking,
        /// writes to WorkflowStage are ignored without an error.
        /// </summary>
        private int _workflowStage;
        /// <summary>
        /// The FieldId of the field at the cursor, or 0 when GoToField found no destination.
        /// </summary>
        private int _currentFieldId;
        private bool _isCreatedRemotely;
        private IFpDateTimeProvider _dateTimeProvider;
        private IFpCryptoCompClientProvider _cryptoCompProvider;
        /// <summary>
        /// Either a member of _filteredFields or null. Only GoToField moves it.
        /// </summary>
        private IFpField _currentField;
        /// <summary>
        /// The form-level dirty flag. The IsDirty getter also checks each field's own flag and
        /// folds the answer back into this flag.
        /// </summary>
        private bool _isDirty;
        /// <summary>
        /// The number of filtered fields that failed the last ValidateFields run.
        /// </summary>
        private int _validationFieldCount;
        /// <summary>
        /// The position of PrintItemNext in the ordered list of visible print definitions.
        /// PrintItemReset sets it back to 0.
        /// </summary>
        private int _printItemIndex;
        //////
        //////
        ///// PROPERTIES, INDEXERS EVENTS
        //////
        //////
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised at the end of every ApplyFieldSkips call. This includes calls on a locked form,
        /// where the skips themselves are not recomputed.
        /// </summary>
        public event EventHandler FieldSkipsChanged;

        //////
        //////
        ///// CONSTRUCTORS AND DESERIALIZATION METHOD
        //////
        //////
        public FpForm()
        {
        }
        /// <summary>
        /// Sets only the FormId property. The definition, field list and providers stay unset until
        /// deserialization fills them, so members that read them need a deserialized or fully
        /// constructed form.
        /// </summary>
        public FpForm(decimal formId)
        {
            // The id is stored as text using the current culture. The FormId getter parses it back
            // with decimal.Parse.
            SetProp(FormPropertyWriteable.FormId, formId.ToString());
        }

        /// <summary>
        /// The order of steps matters. All properties are written before ChangeState because a
        /// locking target ends in ForceLock, after which SetProp throws. GoToField already runs
        /// ApplyFieldSkips, and the later call is needed because a state change may have altered
        /// field values through Calc. This overload takes no config, so a definition containing an
        /// inline subform makes MakeFields throw.
        /// </summary>
        public FpForm(decimal formId, decimal parentFormId, IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoCompProvider, IFpFormDef formDef, FormState formState, string deviceId, string userId, string user, string userEmail, IFpDateTime migUtcDateTime)
        {
            // Later id and title rewrites act on this copy, not on the formDef argument.
            _formDef = formDef.Copy<IFpFormDef>();
            // Starts a fresh property list, so SetProp below only appends.
            _formProperties = new List<IFpProperty>();
            _dateTimeProvider = dateTimeProvider;
            _cryptoCompProvider = cryptoCompProvider;

            // Set Form Properties
            SetProp(FormPropertyWriteable.FormId, formId.ToString());
            // With this overload the parent is given directly as an id. The ParentFieldIndex
            // property is not written here.
            SetProp(FormPropertyWriteable.ParentId, parentFormId.ToString());
            // The local and UTC creation times both come from the injected provider, so the clock
            // can be replaced.
            SetProp(FormPropertyWriteable.CreateDateTimeLocal, _dateTimeProvider.GetNow().DateTimeString);
            SetProp(FormPropertyWriteable.CreateDateTimeUtc, _dateTimeProvider.GetUtcNow().DateTimeString);
            SetProp(FormPropertyWriteable.UserId, userId);
            SetProp(FormPropertyWriteable.User, user);
            SetProp(FormPropertyWriteable.UserEmail, userEmail);
            SetProp(FormPropertyWriteable.Device, deviceId);
            // Create fields
            _fields = MakeFields(_formDef, null, FIELD_ID_INTERVAL);

            // Go to first field
            GoToField(MoveType.First);

            // Change state.
            ChangeState(formState, "", migUtcDateTime);

            // Apply field skips
            ApplyFieldSkips();

            // Sets _validationFieldCount for the filtered fields. The boolean result is not needed
            // here.
            ValidateFields();

            // Flag as IsDirty
            IsDirty = true;
        }

        /// <summary>
        /// The chained constructor always runs with FormState.NotCompleted. From NotCompleted,
        /// ChangeState accepts any target, so the second ChangeState below applies formState
        /// whatever value it has.
        /// </summary>
        public FpForm(decimal formId, decimal parentFormId, IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoCompProvider, IFpFormDef formDef,
            FormState formState, string deviceId, string userId, string user, string userEmail, IFpDateTime migUtcDateTime, double targetLatitude, double targetLongitude,
            string targetAddress) : this(formId, parentFormId, dateTimeProvider, cryptoCompProvider, formDef, FormState.NotCompleted, deviceId, userId, user, userEmail, migUtcDateTime)
        {
            // The target is written before the change to formState, because a locking formState
            // makes every later SetProp throw. The coordinates use the invariant culture.
            SetProp(FormPropertyWriteable.TargetLatitudeWgs84, targetLatitude.ToString(CultureInfo.InvariantCulture));
            SetProp(FormPropertyWriteable.TargetLongitudeWgs84, targetLongitude.ToString(CultureInfo.InvariantCulture));
            // The address text is stored exactly as supplied. An empty or null value is not
            // filtered out.
            SetProp(FormPropertyWriteable.TargetAddress, targetAddress);
            // An empty reason means SetFormState writes no AcceptReason or LockReason property.
            ChangeState(formState, "", migUtcDateTime);
        }

        /// <summary>
        /// Forwards with no parent field and zero location accuracy. The 0f literal is widened to
        /// double for the target overload.
        /// </summary>
        [Obsolete("Deprecated, please use overload which includes locationAccuracyM to supply accuracy in metres.")]
        public FpForm(decimal formId, IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoCompProvider, IFpFormDef formDef, FormState formState, string deviceId, string userId, string user, string userEmail, string reason, double latitude, double longitude, IFpDateTime migUtcDateTime) :
            this(formId, (IFpField)null, dateTimeProvider, cryptoCompProvider, formDef, formState, deviceId, userId, user, userEmail, reason, latitude, longitude, 0f, migUtcDateTime)
        {

        }
        

        /// <summary>
        /// Forwards with a null config. MakeFields then throws from GetInlineSubFormDef if the
        /// definition contains any InlineSubForm field.
        /// </summary>
        [Obsolete("Deprecated, if constructing using a config, please specify the config")]
        public FpForm(decimal formId, IFpField parentField, IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoCompProvider, IFpFormDef formDef,
            FormState formState, string deviceId, string userId, string user, string userEmail, string reason, double latitude, double longitude, double locationAccuracyM,
            IFpDateTime migUtcDateTime) :
            this(formId, parentField, dateTimeProvider, cryptoCompProvider, formDef, null, formState, deviceId, userId, user, userEmail, reason, latitude, longitude, locationAccuracyM, migUtcDateTime)
        {

        }
#pragma warning disable 0652
        /// <summary>
        /// This is the main constructor. It records parent linkage, creation metadata and creation
        /// location, then builds fields and applies the state. The config is needed only to resolve
        /// inline subform definitions. The ordering rule of the other main constructor applies:
        /// properties first, because a locking formState ends in ForceLock.
        /// </summary>
        public FpForm(decimal formId, IFpField parentField, IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoCompProvider, IFpFormDef formDef, IFpConfig config,
            FormState formState, string deviceId, string userId, string user, string userEmail, string reason, double latitude, double longitude, double locationAccuracyM,
            IFpDateTime migUtcDateTime)
        {
            _formDef = formDef.Copy<IFpFormDef>();
            _formProperties = new List<IFpProperty>();
            _dateTimeProvider = dateTimeProvider;
            _cryptoCompProvider = cryptoCompProvider;

            // Set Form Properties
            string parentFormId = "0";
            // A form without a parent field records "0" for both the parent id and the parent
            // field index.
            string parentFieldIndex = "0";
            if (parentField != null)
            {
                // Takes the parent form's id and the repeating index of the field that owns this
                // subform. A subform created from the third repeat of a field therefore records
                // index 3.
                parentFormId = parentField.ParentForm.FormId.ToString();
                parentFieldIndex = parentField.RepeatingIndex.ToString();
            }

            // Both parent properties are always written, so readers never see them missing.
            SetProp(FormPropertyWriteable.ParentId, parentFormId);
            SetProp(FormPropertyWriteable.ParentFieldIndex, parentFieldIndex);
            SetProp(FormPropertyWriteable.FormId, formId.ToString());

            SetProp(FormPropertyWriteable.CreateDateTimeLocal, _dateTimeProvider.GetNow().DateTimeString);
            SetProp(FormPropertyWriteable.CreateDateTimeUtc, _dateTimeProvider.GetUtcNow().DateTimeString);
            SetProp(FormPropertyWriteable.UserId, userId);
            SetProp(FormPropertyWriteable.User, user);
            SetProp(FormPropertyWriteable.UserEmail, userEmail);
            SetProp(FormPropertyWriteable.Device, deviceId);
            // Coordinates are written with the invariant culture, so 51.5 is stored as "51.5" even
            // on a device that uses a comma as decimal separator. ToRetrieveRequest reads these
            // back with FpLib.StringToDouble.
            SetProp(FormPropertyWriteable.CreateLatitude, latitude.ToString(CultureInfo.InvariantCulture));
            SetProp(FormPropertyWriteable.CreateLongitude, longitude.ToString(CultureInfo.InvariantCulture));
            SetProp(FormPropertyWriteable.CreateLocationAccuracyM, locationAccuracyM.ToString(CultureInfo.InvariantCulture));
            SetProp(FormPropertyWriteable.CreateReason, reason);

            // The migration UTC time is optional. When it is null, no CreateDateTimeMigUtc
            // property exists, and GetProp returns an empty string for it.
            if (migUtcDateTime != null)
            {
                SetProp(FormPropertyWriteable.CreateDateTimeMigUtc, migUtcDateTime.DateTimeString);
            }

            // Create fields
            _fields = MakeFields(_formDef, config, FIELD_ID_INTERVAL);

            // Go to first field
            GoToField(MoveType.First);

            // Change state.
            ChangeState(formState, reason, latitude, longitude, locationAccuracyM, migUtcDateTime);

            // Apply field skips
            ApplyFieldSkips();

            // Check validation of all fields
            ValidateFields();

            // Flag as IsDirty
            IsDirty = true;
        }
#pragma warning restore 0652





        /// <summary>
        /// Must be called after deserialization before the form is used. The providers are not data
        /// members and have to be supplied again. Each field is given this form and the providers
        /// back. The filtered list, which is not serialized, is rebuilt so that navigation,
        /// validation and binding work.
        /// </summary>
        public void PostDeserialize(IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoCompProvider)
        {
            _dateTimeProvider = dateTimeProvider;
            _cryptoCompProvider = cryptoCompProvider;

            if (_fields != null)
            {
                foreach (IFpField field in _fields)
                {
                    // Gives each field a reference back to this form and the providers again.
                    field.PostDeserialize(this, _dateTimeProvider, _cryptoCompProvider);
                }
            }
            // This rebuilds only the filtered list from the deserialized SkippedFrom values. Skips
            // are not re-evaluated here.
            SetFilteredFields();
        }

        // Implicit interface.
        //  These properties use functions in the form class to implement the IFpExportForm interface.
        public IFpExportFormDef ExportFormDef
        {
            // The stored definition object must also implement IFpExportFormDef, or this cast
            // throws InvalidCastException.
            get {return (IFpExportFormDef)FormDef;}
        }
        public List<IFpExportField> ExportableFields
        {
            // Builds a new list on every access. Callers that change the returned list do not
            // change the form's fields.
            get {return Fields.Cast<IFpExportField>().ToList();}
        }
        /// <summary>
        /// Compares names case-insensitively by upper-casing both sides. A field matches either its
        /// plain AltFieldName or its AltFieldName with the repeating index appended. For example,
        /// "item2" skips the first ITEM instance, whose names are "ITEM" and "ITEM1", and matches
        /// the second instance. A plain "ITEM" returns the first instance in list order.
        /// </summary>
        public IFpExportField FindExportableField(string altFieldName)
        {
            if (ExportableFields == null || ExportableFields.Count == 0)
            {
                return null;
            }
            else
            {
                for (int i = 0; i <= ExportableFields.Count -1; i++)
                {
                    IFpExportField field = ExportableFields[i];
                    // Instances of a repeating field share one AltFieldName, so the plain name
                    // always hits the earliest instance in the list.
                    if (field.AltFieldName.ToUpper() == altFieldName.ToUpper())
                    {
                        return field;
                    }
                    else if ((field.AltFieldName + field.RepeatingIndex.ToString()).ToUpper() == altFieldName.ToUpper())
                    {
                        return field;
                    }
                }
                return null; // not found
            }
        }
        /// <summary>
        /// Unlike FindExportableField, this matches only the plain AltFieldName and returns every
        /// instance, so all repeats of a field come back together. It returns null when the form
        /// has no fields, and an empty list when fields exist but none match.
        /// </summary>
        public List<IFpExportField> FindExportableFields(string altFieldName)
        {
            List<IFpExportField> exportFields = new List<IFpExportField>();

            if (ExportableFields == null || ExportableFields.Count == 0)
            {
                return null;
            }
            else
            {
                for (int i = 0; i <= ExportableFields.Count -1; i++)
                {
                    IFpExportField field = ExportableFields[i];
                    if (field.AltFieldName.ToUpper() == altFieldName.ToUpper())
                    {
                        exportFields.Add(field);
                    }
                }
                return exportFields; // may be empty
            }
        }


        //////
        //////
        ///// MEMBER PROPERTIES
        //////
        //////
        [DataMember]
        public IFpFormDef FormDef
        {
            // Replacing the definition is allowed only while the base class reports
            // deserialization. Any other assignment throws.
            get
            {
                return _formDef;
            }
            set
            {
                if (IsDeserializing)
                {
                    _formDef = value;
                    OnPropertyChanged("FormDef");
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
        }

        [IgnoreDataMember]
        public string FormDescription
        {
            get
            {
                // A FormDescription stored as a form property overrides the definition's
                // description. An empty or missing property falls back to FormDef.FormDescription.
                var tmpFormDescription = GetProp(FormProperty.FormDescription);
                if (string.IsNullOrEmpty(tmpFormDescription))
                    tmpFormDescription = FormDef.FormDescription;
                return tmpFormDescription;
            }
            set
            {
                // SetProp would also throw on a locked form. This check gives the same exception
                // with an explicit message.
                if (IsLocked)
                    throw new InvalidOperationException("Form is locked");
                SetProp(FormPropertyWriteable.FormDescription, value);
            }
        }

        [DataMember]
        public List<IFpProperty> FormProperties
        {
            // Returns the live list, so callers can see SetProp changes without fetching it again.
            get { return _formProperties; }
            set
            {
                if (IsDeserializing)
                {
                    _formProperties = value;
                    OnPropertyChanged("FormProperties");
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
        }

        [DataMember]
        public List<IFpField> Fields
        {
            // Returns the live list. Adding to it directly bypasses the field id spacing and the
            // sorting that AddRepeatingField keeps.
            get { return _fields; }
            set
            {
                if (IsDeserializing)
                {
                    _fields = value;
                    OnPropertyChanged("Fields");
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
        }

        [DataMember]
        public bool IsLocked
        {
            // Has a side effect: while the base class reports serialization, reading the lock also
            // refreshes _canSave to its inverse.
            get
            {
                if (IsSerializing)
                    _canSave = !_isLocked;
                return _isLocked;
            }
            set
            {
                // During deserialization a true value locks the form and a false value on a locked
                // form is ignored. A true value on an already locked form only updates _canSave.
                // Any assignment outside deserialization throws.
                if (IsDeserializing)
                {
                    _canSave = !value;
                    if (!IsLocked && value) // Once locked it can never be changed back to unlocked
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
        public bool IsCreatedRemotely
        {
            get
            {
                return _isCreatedRemotely;
            }
            set
            {
                _isCreatedRemotely = value;
                OnPropertyChanged("IsCreatedRemotely");
            }
        }

        [DataMember]
        public int WorkflowStage
        {
            get
            {
                return _workflowStage;
            }
            set
            {
                // A locked form ignores new values outside deserialization without raising an
                // error or a change event.
                if (IsDeserializing || !IsLocked) // Prevent setting a value if this is locked
                {
                    _workflowStage = value;
                    OnPropertyChanged("WorkflowStage");
                }
            }
        }

        [IgnoreDataMember]
        public int CurrentFieldId
        {
            get
            {
                return _currentFieldId;
            }
            // Allowed only during deserialization. GoToField then overwrites _currentFieldId with
            // the id of the field it actually finds, or 0 when the id is skipped, invisible or
            // absent. GoToField needs _fields and the filtered list to exist.
            set
            {
                if (IsDeserializing) // Change to deserialization only
                {
                    _currentFieldId = value;
                    GoToField(MoveType.Jump, value);
                    OnPropertyChanged("CurrentFieldId");
                    OnPropertyChanged("CurrentField");
                }
                else
                {
                    throw new InvalidOperationException("Can only be set during deserialization");
                }
            }
        }
        [IgnoreDataMember]
        public List<IFpField> FilteredFields
        {
            // Null until the first ApplyFieldSkips or PostDeserialize. After that it holds
            // unskipped, visible fields only.
            get { return _filteredFields; }
        }

        [IgnoreDataMember]
        public List<IFpField> CloneableFields
        {
            // Source-side filter for cloning. A field qualifies only if its definition allows
            // cloning from it, it is not skipped, and it is neither a signature nor a smart field.
            // A new list is built on each access, which the clone method relies on when it
            // re-reads this property in its lambdas.
            get
            {
                return Fields.Where(f => f.FieldDef.IsClonableFrom &&
                                         f.SkippedFrom == 0 &&
                                         !(f is FpFieldSignature) &&
                                         !(f is FpFieldSmart)
                ).ToList();
            }
        }

        [IgnoreDataMember]
        public IFpField CurrentField
        {
            // Read-only. Use GoToField to move the cursor.
            get
            {
                return _currentField;
            }
        }

        [IgnoreDataMember]
        public FormState FormState
        {
            // A form that has never had a state written counts as NotCompleted. Otherwise the
            // stored text is parsed back to the enum. SetFormState writes the value under
            // FormPropertyWriteable.FormState's name, and this getter reads
            // FormProperty.FormState's name, so the two enum member names must stay identical.
            get
            {
                if (GetProp(FormProperty.FormState) == string.Empty)
                    return FormState.NotCompleted;
                return FpLib.StringToEnum<FormState>(GetProp(FormProperty.FormState));
            }
        }

        [IgnoreDataMember]
        public bool IsDirty
        {
            // Returns true if the form flag is set or any field reports itself dirty. The answer
            // is written back to _isDirty, so once a dirty field is seen the form stays dirty even
            // if that field's flag is later cleared on its own. Only assigning false to IsDirty
            // clears both levels.
            get
            {
                var isDirty = false;
                if (_isDirty)
                    return true;
                if (_fields != null)
                {
                    if (_fields.Any(f => f.IsDirty))
                        isDirty = true;
                }
                _isDirty = isDirty;
                return _isDirty;
            }
            // Assigning true sets only the form flag. Assigning false clears the form flag and
            // every field's flag, and this is the only way to clear both together.
            set
            {
                if (value)
                {
                    _isDirty = true;
                }
                else
                {
                    _isDirty = false;
                    if (_fields != null)
                    {
                        foreach (IFpField field in _fields)
                        {
                            field.IsDirty = false;
                        }
                    }

                }
                OnPropertyChanged("IsDirty");
            }
        }

        [IgnoreDataMember]
        public bool CanSave
        {
            // Set only through the IsLocked accessors during serialization and deserialization.
            get { return _canSave; }
        }

        [IgnoreDataMember]
        public decimal FormId
        {
            // If the FormId property is missing, GetProp returns an empty string and decimal.Parse
            // throws a FormatException.
            get { return decimal.Parse(GetProp(FormProperty.FormId)); }
        }

        [IgnoreDataMember]
        public string Title
        {
            get
            {
                // Only MakeTitle writes this property while the form is unlocked. Before the first
                // MakeTitle it is an empty string.
                return GetProp(FormProperty.Title);
            }
        }

        [IgnoreDataMember]
        public IFpDateTime CreateDateTimeLocal
        {
            get
            {
                // Returns null when the stored string fails FpDateTime.IsDateTimeStringValid,
                // including when the property is missing.
                string createDateTimeLocal = GetProp(FormProperty.CreateDateTimeLocal);
                // Work around for broken XMLDateTimes, Change this to just create FpDateTime
                //	from ISO 8601 date/time when proper dates have been stored
                if (FpDateTime.IsDateTimeStringValid(createDateTimeLocal))
                {
                    return new FpDateTime(createDateTimeLocal);
                }
                return null;
            }
        }

        [IgnoreDataMember]
        public int ValidationFieldCount
        {
            get
            {
                return _validationFieldCount;
            }
        }

        [IgnoreDataMember]
        public bool HasFlags
        {
            get
            {
                // True when at least one flag-list field has a selected preset. It returns false
                // when there are no fields.
                if (Fields == null)
                {
                    return false;
                }
                return Fields.Where(f => f is FpFieldFlagList && f.SelectedPreset != null).Any();
            }
        }

        [IgnoreDataMember]
        public List<FpFieldFlagList> FlagFieldsWithValues
        {
            get
            {
                if (Fields == null)
                {
                    return null;
                }
                // Returns null only when Fields is null. Otherwise it returns a list that may be
                // empty.
                return Fields.OfType<FpFieldFlagList>().Where(f => f.SelectedPreset != null).ToList();
            }
        }

        [IgnoreDataMember]
        public List<IFpListItem> Flags
        {
            get
            {
                // Returns null, not an empty list, when no flag field has a selection. Each call
                // rebuilds FlagFieldsWithValues.
                if (FlagFieldsWithValues == null || FlagFieldsWithValues.Count == 0)
                {
                    return null;
                }
                return FlagFieldsWithValues.Select(f => f.SelectedPreset).ToList();
            }
        }

        //////
        //////
        ///// General Methods
        //////
        //////

        public void ApplyFieldSkips()
        {
            // check if not locked
            if (!IsLocked)
            {
                // Reset the skipped first
                foreach (IFpField field in _fields)
                {
                    // Every pass first clears all skip marks and then rebuilds them from current
                    // values. A skip whose trigger value has changed since the last pass therefore
                    // disappears.
                    field.SkippedFrom = 0;
                }

                // Look through the fields looking for set skip for empty no and yes-or pop
                foreach (IFpField sourceField in _fields)
                {
                    // The no-or-empty rule is checked first, and the yes-or-populated rule only
                    // when that one does not apply. A field with both targets uses at most one of
                    // them. Source fields are not checked for being skipped, so a field inside an
                    // earlier skip range can still set its own skip.
                    if (sourceField.FieldDef.NextNoOrEmptyId != 0 && sourceField.IsNoOrEmpty)
                    {
                        SetFieldSkip(sourceField, sourceField.FieldDef.NextNoOrEmptyId);
                    }
                    else if (sourceField.FieldDef.NextYesOrPopId != 0 && sourceField.IsYesOrPop)
                    {
                        // Now check Yes or populate skips
                        SetFieldSkip(sourceField, sourceField.FieldDef.NextYesOrPopId);
                    }
                }
            }

            // Always   Set the filtered fields list
            SetFilteredFields();

            // Inform a subscriber that skips changed 
            if (FieldSkipsChanged != null)
            {
                // Subscribers are notified even when the form is locked and only the filtered list
                // was rebuilt.
                FieldSkipsChanged(this, new EventArgs());
            }
        }
        private void SetFilteredFields()
        {
            // Keeps unskipped fields whose visibility is not Invisible, then sorts them with the
            // fields' own default ordering. GoToField indexes into this order.
            _filteredFields = new List<IFpField>(_fields.Where(f => f.SkippedFrom == 0 && !(f.FieldDef.Visibility == VisibleMode.Invisible)));
            _filteredFields.Sort();
        }
        /// <summary>
        /// Skip targets are given as definition ids (FieldDefId), but the skipped range is chosen
        /// by instance ids (FieldId). The first field in _fields carrying the target def id marks
        /// the end of the range.
        /// </summary>
        private void SetFieldSkip(IFpField skipFromField, int skipTo)
        {
            // Get skip to field
            IFpField skipToField = _fields.Where(f => f.FieldDef.FieldDefId == skipTo).FirstOrDefault();
            // A skip target that no field carries throws. The exception passes out of
            // ApplyFieldSkips, and so out of GoToField, the constructors and every AutoPopulate
            // that calls it.
            if (skipToField == null)
            {
                throw new InvalidOperationException("Field not found");
            }

            // Set field to skip from for all fields in between those listed
            foreach (IFpField field in _fields.Where(f => f.FieldId > skipFromField.FieldId && f.FieldId < skipToField.FieldId))
            {
                // Only fields strictly between the two FieldIds are marked with the source's
                // FieldId. For a source at 20000 and a target at 50000, the fields at 30000, 40000
                // and repeats such as 30100 are marked, while the source and target stay
                // reachable. A target with a lower FieldId than the source marks nothing.
                field.SkippedFrom = skipFromField.FieldId;
            }
        }

        //////
        //////
        ///// AutoPopulate Methods
        //////
        //////
        public void AutoPopulate(List<IFpListItem> source)
        {
            // Pairs each list item with every field whose DefName equals the item's DefName, using
            // ordinary case-sensitive string equality. If several items share a DefName, the last
            // one written wins. This overload does not recompute skips. The next ApplyFieldSkips
            // or GoToField call does that.
            if (!IsLocked)
            {
                // The join query is deferred. Any runs it once and the foreach runs it again.
                var populateFields = from sourceItem in source
                         join destItem in _fields on sourceItem.DefName equals destItem.FieldDef.DataDef.DefName
                         select new { ListSourceItem = sourceItem, ListDestItem = destItem };

                if (populateFields.Any())
                {
                    foreach (var item in populateFields)
                    {
                        item.ListDestItem.SetTextValue(item.ListSourceItem.PresetText);
                        item.ListDestItem.SetCodeValue(item.ListSourceItem.PresetCode);
                        item.ListDestItem.SetNumericValue(item.ListSourceItem.PresetValue);
                        item.ListDestItem.InputFrom = "ListItem";
                        // Marks the field as pre-populated and records a list item as its source,
                        // which ToString and other readers can show.
                        item.ListDestItem.InputMode = InputMode.PrePopulated;
                    }
                }
            }
            else
                throw new InvalidOperationException("Form is locked");
        }
        /// <summary>
        /// Each API entry is matched to fields by dictionary name. Values are written into the
        /// matched field itself, or into a newly appended repeat when the entry's RepeatingIndex is
        /// 2 or more. Skips are recomputed once at the end, not per entry.
        /// </summary>
        public void AutoPopulate(List<ApiField> source)
        {
            //  AFTs v1.3 Rule: BAEJ-A4Z-JWG Matching rules for AutoPopulating a form or subform new record via an API request
            //  * Correctly counts the number of repeating fields
            //  * Repeats each entry if there are fewer fields than values in the repeat collection
            //  * Updated for AFTs v1.8 Rule: A4Z-JWG-BWQ 
            if (!IsLocked)
            {
                // Match dictname of apifield to fields in the form
                Dictionary<ApiField, IEnumerable<IFpField>> candidateFields = new Dictionary<ApiField, IEnumerable<IFpField>>();
                foreach (ApiField apiField in source)
                {
                    // The query is deferred and runs at the ToList call in the second loop.
                    // Repeats appended for earlier entries of source are therefore also matched by
                    // later entries with the same DictName.
                    var matchedFields = from f in _fields
                                        where f.FieldDef.DataDef.DefName == apiField.DictName
                                        select f;
                    candidateFields.Add(apiField, matchedFields);
                }
                if (candidateFields.Count > 0)
                {
                    foreach (var apiField in source)
                    {
                        IEnumerable<IFpField> matchedFields;
                        if (candidateFields.TryGetValue(apiField, out matchedFields))
                        {
                            // A snapshot is taken so that AddRepeatingField, which inserts into
                            // _fields, does not disturb this loop.
                            List<IFpField> matchedFieldsList = matchedFields.ToList();

                            for (int i = 0; i < matchedFieldsList.Count(); i++)
                            {
                                var destField = matchedFieldsList[i];
                                IFpField destFieldFinal = destField;

                                // Repeat inbound data if there are fewer fields than values in the repeat collection
                                // RepeatingIndex 1 counts as just a match as the chosen destField
                                if (apiField.RepeatingIndex > 1)
                                {
                                    // The index only decides whether to append. It does not pick
                                    // the existing instance with that index. With RepeatingIndex 3
                                    // and RepeatingMax 5, a new repeat is added after the last
                                    // sibling and receives the values. With RepeatingIndex 6 the
                                    // values overwrite the matched field itself.
                                    if(apiField.RepeatingIndex <= destField.FieldDef.RepeatingMax)
                                    {
                                        destFieldFinal = AddRepeatingField(destField);
                                    }
                                }
                                destFieldFinal.SetTextValue(apiField.Text);
                                destFieldFinal.SetCodeValue(apiField.Code);
                                destFieldFinal.SetNumericValue(apiField.Numeric);
                                if (!string.IsNullOrEmpty(apiField.ImageBase64))
                                {
                                    string hash = "";
                                    decimal mediaId = 1;

                                    // The stored checksum is the SHA-256 of the decoded image
                                    // bytes, not of the base64 text.
                                    hash = _cryptoCompProvider.Sha256Hash(FpLib.Base64ToByte(apiField.ImageBase64));
                                    
                                    // Embedded API images always use media id 1. The field is told
                                    // to hold the media inline.
                                    destFieldFinal.SetEmbeddedMedia(mediaId, apiField.ImageType ,hash, apiField.ImageBase64);
                                }
                                destFieldFinal.InputFrom = "API";
                                destFieldFinal.InputMode = InputMode.PrePopulated;
                            }
                        }
                    }
                }

                // Recomputed once after all entries so that skips reflect the final values.
                ApplyFieldSkips();
            }
            else
                throw new InvalidOperationException("Form is locked");
        }

    /// <summary>
    /// Writes smart-lookup results into the fields bound to the source field, as chosen by
    /// GetBoundFields. Each entry goes to every bound field whose SmartFieldName equals its
    /// DataName, ignoring case. Locked fields are left alone. On a locked form this overload does
    /// nothing and does not throw, unlike the other overloads.
    /// </summary>
    public void AutoPopulate(IEnumerable<FpSmartDataItem> source, IFpField sourceField)
        {
            if (!IsLocked)
            {
                List<IFpField> calcFields = GetBoundFields(sourceField);

                foreach (FpSmartDataItem entry in source)
                {
                   List<IFpField> fields = calcFields.Where(x => x.FieldDef.SmartFieldName.Equals(entry.DataName, StringComparison.CurrentCultureIgnoreCase)).ToList();
                    if (fields != null && fields.Count > 0)
                    {
                        foreach (IFpField field in fields)
                        {
                            if (!field.IsLocked)
                            {
                                string tmpValue = entry.Value;
                                // Values longer than the field's MaxLength are cut to it. With
                                // MaxLength 10, "ABCDEFGHIJKL" becomes "ABCDEFGHIJ". Cutting
                                // happens before date or time cleaning.
                                if (tmpValue.Length > field.FieldDef.DataDef.MaxLength)
                                {
                                    tmpValue = tmpValue.Substring(0, field.FieldDef.DataDef.MaxLength);
                                }
                                if (field.FieldDef.DataDef.FieldTypeDef.FieldTypeDesc.Equals("DATE", StringComparison.OrdinalIgnoreCase))
                                {
                                    // Date and time fields are normalised with FpLib, with no
                                    // format argument supplied.
                                    tmpValue = FpLib.CleanDateString(tmpValue, null);
                                }
                                else if (field.FieldDef.DataDef.FieldTypeDef.FieldTypeDesc.Equals("TIME", StringComparison.OrdinalIgnoreCase))
                                {
                                    tmpValue = FpLib.CleanTimeString(tmpValue, null);
                                }
                                field.SetTextValue(tmpValue);
                                field.InputFrom = "Smart field";
                                // The input mode comes from each data item, not a fixed value.
                                field.InputMode = entry.InputMode;
                            }
                        }
                    }
                }
                ApplyFieldSkips();
            }
        }

        /// <summary>
        /// Matches each property to fields by dictionary name first. An exactly unique DefName
        /// match receives the value. If there are no DefName matches or more than one, every field
        /// with an equal AltFieldName receives it instead, and if there are none nothing is
        /// written. Comparisons ignore case. Code and numeric values are reset to empty and zero.
        /// </summary>
        public void AutoPopulate(List<IFpProperty> source)
        {
            if (!IsLocked)
            {
                foreach (IFpProperty sourceItem in source)
                {
                    // Match any name to a dictionary name, prioritising dictionary name
                    List<IFpField> destItems = _fields.Where(x => x.FieldDef.DataDef.DefName.Equals(sourceItem.PropertyName, StringComparison.CurrentCultureIgnoreCase)).ToList();
                    if (destItems.Count != 1)
                    {
                        // Try alt name matches
                        foreach (IFpField field in _fields.Where(x => x.FieldDef.AltFieldName.Equals(sourceItem.PropertyName, StringComparison.CurrentCultureIgnoreCase)).ToList())
                        {
                            field.SetTextValue(sourceItem.PropertyValue);
                            field.SetCodeValue("");
                            field.SetNumericValue(0);
                            field.InputFrom = "PropertyList";
                            field.InputMode = InputMode.PrePopulated;
                        }
                    }
                    else if (destItems.Count == 1)
                    {
                        foreach (IFpField field in destItems)
                        {
                            field.SetTextValue(sourceItem.PropertyValue);
                            field.SetCodeValue("");
                            field.SetNumericValue(0);
                            field.InputFrom = "PropertyList";
                            field.InputMode = InputMode.PrePopulated;
                        }
                    }



                    // Recomputed after each property rather than once, so each later match runs
                    // against updated skips.
                    ApplyFieldSkips();
                }
            }
            else
                throw new InvalidOperationException("Form is locked");
        }

        /// <summary>
        /// Clones with the defaults: any destination section, client-generated subform ids, every
        /// source section, and continuing past space failures.
        /// </summary>
        public CloneResponse AutoPopulate(IFpForm source)
        {
            return AutoPopulate(source, 0);
        }
        public CloneResponse AutoPopulate(IFpForm source, int sectionId)
        {
            return AutoPopulate(source, sectionId, false);
        }
        /// <summary>
        /// A sourceSectionId of 0 means every source section is included. Space failures are
        /// reported but do not stop the clone.
        /// </summary>
        public CloneResponse AutoPopulate(IFpForm source, int sectionId, bool useServerIds)
        {
            return AutoPopulate(source, sectionId, useServerIds, 0, true);
        }
        /// <summary>
        /// Restricts both sides by section and lets the caller choose whether a space failure stops
        /// the clone.
        /// </summary>
        public CloneResponse AutoPopulate(IFpForm source, int destSectionId, int sourceSectionId, bool continueIfInsufficentSpace)
        {
            return AutoPopulate(source, destSectionId, false, sourceSectionId, continueIfInsufficentSpace);
        }
        /// <summary>
        /// Server-side clone. New subform ids come from FpIdServer, and the response code is
        /// discarded.
        /// </summary>
        public void AutoPopulateOnServer(IFpForm source, int sectionId)
        {
            AutoPopulate(source, sectionId, true, 0, true);
        }

        /// <summary>
        /// Clones in two passes: single fields first, then repeating groups keyed on their first
        /// instance. It returns NoMatchError when no destination matched, InsufficientSpaceError
        /// when a space check failed and copying went on, and Pass otherwise. A stopping space
        /// failure returns early, leaving the fields already cloned in place and ClonedFromId
        /// unset.
        /// </summary>
        private CloneResponse AutoPopulate(IFpForm source, int destSectionId, bool useServerIds, int sourceSectionId, bool continueIfInsufficentSpace)
        {
            if (!IsLocked)
            {
                bool nothingCloned = true;
                bool spaceCheckFail = false;

                // Fields with RepeatingMax below 2 are treated as single, non-repeating fields.
                IEnumerable<IFpField> cloneableSingles = source.CloneableFields.Where(f => f.FieldDef.RepeatingMax < 2);
                if (sourceSectionId > 0)
                {
                    cloneableSingles = cloneableSingles.Where(f => f.FieldDef.SectionId == sourceSectionId);
                }

                foreach (IFpField sourceItem in cloneableSingles)
                {
                    // When more than one source single shares this DefName, case-insensitively,
                    // FindDestinationFields must also match on AltFieldName so each source field
                    // reaches only its own counterpart.
                    bool multipleSourceMatches = cloneableSingles.Where(x => x.FieldDef.DataDef.DefName.Equals(sourceItem.FieldDef.DataDef.DefName, StringComparison.CurrentCultureIgnoreCase)).Count() > 1;
                    foreach(IFpField destMatch in FindDestinationFields(sourceItem, destSectionId, multipleSourceMatches))
                    {
                        // Clone
                        CloneField(source, sourceItem, destMatch,useServerIds, FormId);
                        // Set as soon as a destination is found. CloneField itself leaves locked
                        // destinations unchanged.
                        nothingCloned = false;
                    }
                    // Skips are recomputed after every source field so the form reflects each
                    // cloned value.
                    ApplyFieldSkips();
                }

                // Repeating fields only apply to clone first with a RepeatingIndex of 1
                IEnumerable<IFpField> cloneableRepeatings = source.CloneableFields.Where(f => f.FieldDef.RepeatingMax > 1 && f.RepeatingIndex == 1);
                if (sourceSectionId > 0)
                {
                    cloneableRepeatings = cloneableRepeatings.Where(f => f.FieldDef.SectionId == sourceSectionId);
                }

                foreach (IFpField sourceItem in cloneableRepeatings)
                {
                    bool multipleSourceMatches = cloneableRepeatings.Where(x => x.FieldDef.DataDef.DefName.Equals(sourceItem.FieldDef.DataDef.DefName, StringComparison.CurrentCultureIgnoreCase)).Count() > 1;
                    foreach (IFpField destMatch in FindDestinationFields(sourceItem, destSectionId, multipleSourceMatches))
                    {
                        // First, for overwrite type clones delete the old unlocked repeats.
                        ClearOldRepeatingFieldsBeforeClone(destMatch);
                        // Taken after the old repeats are cleared, so it counts the destination
                        // instances that remain, which at least includes destMatch.
                        List<IFpField> allDestinationFields = _fields.Where(f => f.FieldDef.FieldDefId == destMatch.FieldDef.FieldDefId).ToList();
                        // Every cloneable source instance of this repeating field, all indexes
                        // included. The group's first instance only served to find the
                        // destination.
                        var cloneableRepeatingsForField = source.CloneableFields.Where(f => f.FieldDef.FieldDefId == sourceItem.FieldDef.FieldDefId);
                        // Space rule. In Overwrite mode the source count must not exceed
                        // RepeatingMax. In Append mode it must not exceed RepeatingMax minus the
                        // instances already present. For example, Append with max 5, 3 existing
                        // and 3 incoming fails because 3 > 2.
                        if ((destMatch.FieldDef.CloneMode == CloneMode.Overwrite && cloneableRepeatingsForField.Count() > destMatch.FieldDef.RepeatingMax) || //  7VU-22S AFTs v1.8 If Mode Overwrite then (Fields in source that satisfy Field-Criteria) ≤ (Field repeating max in the destination form)
                            (destMatch.FieldDef.CloneMode == CloneMode.Append && cloneableRepeatingsForField.Count() > (destMatch.FieldDef.RepeatingMax - allDestinationFields.Count()))) //  7VU-XJK AFTs v1.8 If Mode Append then (Fields in source form that satisfy Field-Criteria) ≤  (Field repeating max in the destination form – Current repeating count of field in destination form)
                        {
                            if (!continueIfInsufficentSpace)
                            {
                                return CloneResponse.InsufficientSpaceError;
                            }
                            // When continuing, cloning proceeds as far as
                            // FindDestinationRepeatingField can place instances, and the failure
                            // is reported at the end.
                            spaceCheckFail = true;
                        }

                        foreach (IFpField sourceItemRepeating in cloneableRepeatingsForField)
                        {
                            // Returns null when an append was needed but AddRepeatingField found
                            // no room. That instance is then not copied.
                            IFpField destMatchRepeating = FindDestinationRepeatingField(allDestinationFields, sourceItemRepeating);
                            if (destMatchRepeating != null)
                            {
                                CloneField(source, sourceItemRepeating, destMatchRepeating, useServerIds, FormId);
                            }
                            ApplyFieldSkips();
                            nothingCloned = false;
                        }
                    }
                }

                // Written as a zero-padded fixed-width id. It is recorded even when nothing
                // matched.
                SetProp(FormPropertyWriteable.ClonedFromId, source.FormId.ToString("0000000000000000000000000000"));

                if (nothingCloned)
                {
                    return CloneResponse.NoMatchError;
                }
                else if (spaceCheckFail)
                {
                    return CloneResponse.InsufficientSpaceError;
                }
                else
                {
                    return CloneResponse.Pass;
                }
            }
            else
                throw new InvalidOperationException("Form is locked");
        }

        /// <summary>
        /// Picks clone targets for one source field. A target must share its dictionary name,
        /// ignoring case, allow cloning to it, and be repeat index 1. It may also need to be in the
        /// given section (0 means any) and share its alt name when there is ambiguity.
        /// Repeat-locked rules apply as well. The result is a materialised list.
        /// </summary>
        private IEnumerable<IFpField> FindDestinationFields(IFpField sourceItem, int sectionId, bool hasMultipleSourceMatches)
        {
            IEnumerable<IFpField> destMatches;
            destMatches = _fields
                .Where(x => x.FieldDef.DataDef.DefName.Equals(sourceItem.FieldDef.DataDef.DefName, StringComparison.CurrentCultureIgnoreCase)
                && x.FieldDef.IsClonableTo
                && x.RepeatingIndex == 1); // Never clone from a repeating index other than 1 (AFTs - K4D-SPZ).  
            // A sectionId of 0 leaves all sections eligible.
            if (sectionId != 0)
            {
                destMatches = destMatches.Where(f => f.FieldDef.SectionId == sectionId);
            }
            // IMPORTANT:  Clone mode NEW for repeating fields requires that the AltFieldName to be specified
            //               Otherwise repeating field instances are cloned separately and incorrectly to all available repeated fields since they match the dict name.
            //               AItFieldName was chosen to match on aswell as the DefName to fix this issue.
            if (destMatches.Count() > 1 | hasMultipleSourceMatches)
            {
                destMatches = destMatches.Where(x => x.FieldDef.AltFieldName.Equals(sourceItem.FieldDef.AltFieldName, StringComparison.CurrentCultureIgnoreCase));
            }

            // A repeating source without RepeatingLock may only fill destinations without
            // RepeatingLock. A source with RepeatingLock has no such restriction.
            if (sourceItem.FieldDef.RepeatingMax > 1)
            {
                if (!sourceItem.FieldDef.RepeatingLock)
                {
                    destMatches = destMatches.Where(f => !f.FieldDef.RepeatingLock); // j2W-SVU If RL = 0 then only cloning into fields with Field-RL=0
                }
            }

            //AFTs v1.24 (XCX-BH5) If the Field-CL value=0 then only clone into a destination Field that:
            //            Field-RL != 1 or Field-index <= 1 and has empty field value or Field-index > 1 and has Field-locked = 0
            // this is difficult to understand in original form so going to transform the logic to make more sense
            // !RL or (RL && Index <= 1 && Empty) or (RL && Index > 1 && !Locked) 
            // (!RL or RL) && (!RL or Index <= 1 && Empty) && (!Rl or Index > 1 && !Locked
            // (true) && (!RL or Index <= 1 && Empty) && (!Rl or Index > 1 && !Locked) -> true is a tautology so the result reduces to:
            destMatches = destMatches.Where(f => f.FieldDef.RepeatingMax <= 1 || !f.FieldDef.RepeatingLock || !f.IsPopulated || f.FieldDef.CloneMode != CloneMode.Overwrite);
            // The last filter excludes only destinations that are repeating (RepeatingMax above
            // 1), repeat-locked, already populated and in Overwrite clone mode. Any destination
            // that fails one of those four conditions stays eligible.
            return destMatches.ToList();
        }
        /// <summary>
        /// Chooses where one source repeat lands. The destination instance with the same
        /// RepeatingIndex is used unless it is locked, or already populated in Append mode. In
        /// those cases, or when no instance has that index, a new repeat is appended. For example,
        /// source index 2 with destination instances 1 and 2, where 2 is locked, gives a new
        /// instance 3 if there is room.
        /// </summary>
        private IFpField FindDestinationRepeatingField(IEnumerable<IFpField> destMatches, IFpField sourceItem)
        {
            //AFTs v1.7 recommended values: // (U54-VK8) If the Field-CL value=3 then only clone into a destination Field that; 
            //                                     Field-RL != 1 or Field-index <= 1 and has empty field value or Field-index > 1 and has Field-locked = 0
            // Essentially if CL=3 or [AFTs invalid state] start at last repeating index which clones to last index if it is not locked, if it IS locked, *then* append.
            // in the case that there isn't a destination field with the same index, again, then Append.

            IFpField destMatch = null;
            bool doAppend = false; // default to clone correctly by index.
            if (destMatches.Any(f => f.RepeatingIndex == sourceItem.RepeatingIndex))
            {
                destMatches = destMatches.Where(x => x.RepeatingIndex == sourceItem.RepeatingIndex);
                destMatch = destMatches.First();
                if (destMatch.IsLocked || (destMatch.IsPopulated && destMatch.FieldDef.CloneMode == CloneMode.Append))
                {
                    // If the index exists but CL == 3 then we ignore the index and go to the append step.
                    // If the index destination is locked it cannot be overwritten and hence we need to append.
                    doAppend = true;
                }
            }
            else
            {
                // if we can't find a destination index which matches, then we need to "append"
                doAppend = true;
            }
            if (doAppend)
            {
                // AddRepeatingField always appends after the highest-FieldId sibling. The field
                // passed in only identifies the definition, and the result is null when there is
                // no room.
                destMatch = AddRepeatingField(destMatches.First());
            }

            return destMatch;
        }

        // Method to delete unlocked field repeats in clone overwrite mode for repeating fields.
        private void ClearOldRepeatingFieldsBeforeClone(IFpField field)
        {
            // Fetch all unlocked matching repeats beyond the first and delete them.
            IEnumerable<IFpField> fields = _fields.Where(f => f.FieldDef.FieldDefId == field.FieldDef.FieldDefId && f.RepeatingIndex > 1 && !f.IsLocked && f.FieldDef.CloneMode == CloneMode.Overwrite).ToList();
            // Iterating a separate list lets RemoveRepeatingField change _fields without breaking
            // the enumeration.
            List<IFpField> fieldsList = fields.ToList();
            foreach (var fieldItem in fieldsList)
            {
                // Removing in list order works because each removal renumbers the remaining
                // unlocked instances. With instances 1, 2 and 3, removing 2 turns old 3 into 2,
                // whose predecessor 1 exists for the next removal.
                RemoveRepeatingField(fieldItem);
            }
        }



        /// <summary>
        /// Autopopulate from Search or Retrieve Response classes
        /// Section Id should be specified if the searchresponse is for single record search response or for a multiple retrieve form retrieve response.
        /// </summary>
        /// <param name="searchResponse"></param>
        /// <param name="sectionId"></param>
        public void AutoPopulate(IFpSearchResponse searchResponse, int sectionId, int mediaKeyVersion)
        {
            if (!IsLocked)
            {
                if (searchResponse.ResponseType == SearchResponseType.ShortlistSet)
                {

                    // A shortlist response must carry this dictionary type as its content, or the
                    // cast throws InvalidCastException.
                    Dictionary<string, FpShortlist> shortlistResponse = (Dictionary<string, FpShortlist>)searchResponse.ResponseContent;
                    foreach (KeyValuePair<string, FpShortlist> shortlist in shortlistResponse)
                    {
                        // Shortlists are matched by alt name in any section, ignoring sectionId.
                        IFpField field = MatchField(shortlist.Value.ShortlistName, 0);
                        if (field != null)
                        {
                            // Takes the shortlist items in the dictionary's enumeration order.
                            List<IFpShortlistItem> fpShortlistItems = shortlist.Value.ShortlistItems.Select(shrtItem => shrtItem.Value).ToList();
                            List<IFpListItem> convertedShortlist = ToIFpListItems(fpShortlistItems, shortlist.Value.ShortlistDefaultIcon);
                            field.PresetDefs = convertedShortlist;
                        }
                    }
                }
                if (searchResponse.ResponseType == SearchResponseType.RetrieveResult)
                {
                    // The content must be an FpRetrieveResult, or the cast throws.
                    foreach (KeyValuePair<string, IFpRetrievedField> item in ((FpRetrieveResult)searchResponse.ResponseContent).RetrievedFields)
                    {
                        IFpRetrievedField retrievedField = item.Value;
                        IFpField field = MatchField(retrievedField.LocalFieldName, sectionId);

                        if (field != null)
                        {
                            // Normalises date and time text in place on the retrieved object
                            // before it is written.
                            retrievedField = CleanDatesAndTimes(retrievedField);
                            field.SetTextValue(retrievedField.RawValue);
                            field.SetCodeValue(retrievedField.CodeValue);
                            field.SetNumericValue(retrievedField.NumericValue);

                            decimal outValue;
                            // Media is attached only when MediaId parses as a decimal. Inline
                            // media content is used when present; otherwise the field refers to
                            // the media by id with the supplied key version.
                            if (decimal.TryParse(retrievedField.MediaId, out outValue))
                            {
                                if (!string.IsNullOrEmpty(retrievedField.Media))
                                {
                                    field.SetEmbeddedMedia(decimal.Parse(retrievedField.MediaId), retrievedField.MediaType, retrievedField.MediaChecksum, retrievedField.Media);
                                }
                                else
                                {
                                    field.SetMedia(decimal.Parse(retrievedField.MediaId), retrievedField.MediaType, retrievedField.MediaChecksum, mediaKeyVersion);
                                }
                            }
                            // A retrieved value that fails validation is discarded by the reset.
                            // The input source and mode are still recorded afterwards.
                            if (!field.Validate())
                                field.ResetToDefault();
                            field.InputFrom = searchResponse.ConnectorAssignment;
                            field.InputMode = InputMode.SearchResult;
                        }
                    }
                }
                ApplyFieldSkips();
            }
            else
                throw new InvalidOperationException("Form is locked");
        }

        /// <summary>
        /// Changes the passed object in place and also returns it. DataType is compared
        /// case-insensitively by upper-casing, and other types pass through unchanged.
        /// </summary>
        public IFpRetrievedField CleanDatesAndTimes(IFpRetrievedField fld)
        {
            if (!string.IsNullOrEmpty(fld.DataType))
            {
                if (fld.DataType.ToUpper() == "DATE")
                {
                    fld.RawValue = FpLib.CleanDateString(fld.RawValue, null);
                }
                else if (fld.DataType.ToUpper() == "TIME")
                {
                    fld.RawValue = FpLib.CleanTimeString(fld.RawValue, null);
                }
            }
            return fld;
        }

        /// <summary>
        /// Copies each record field into the first unlocked field whose alt name matches. Only the
        /// values present in the record's property bag are written. Records are applied in order,
        /// so a later record overwrites an earlier one for the same field. Afterwards skips,
        /// calculations and the title are refreshed.
        /// </summary>
        public void AutoPopulate(IFpResultSet resultSet, int sectionId)
        {
            if (!IsLocked)
            {
                foreach (KeyValuePair<string, IFpRecord> record in resultSet.Records)
                {
                    string tmpRecSearchId = "";
                    string tmpRecSource = "";
                    // The search id and source are record-level values shared by every field
                    // written from that record.
                    record.Value.Properties.TryGetValue("SearchId", out tmpRecSearchId);
                    record.Value.Properties.TryGetValue("Source", out tmpRecSource);

                    foreach (KeyValuePair<string, IFpRecordField> item in record.Value.Fields)
                    {
                        IFpField fld = MatchField(item.Key, sectionId);
                        string tmpFldProp;
                        if (fld != null)
                        {
                            if (item.Value.Properties.TryGetValue("TextValue", out tmpFldProp))
                            {
                                fld.SetTextValue(tmpFldProp);
                            }
                            if (item.Value.Properties.TryGetValue("CodeValue", out tmpFldProp))
                            {
                                fld.SetCodeValue(tmpFldProp);
                            }
                            if (item.Value.Properties.TryGetValue("NumericValue", out tmpFldProp))
                            {
                                // A numeric value that cannot be parsed becomes 0 through the
                                // fallback argument.
                                fld.SetNumericValue(FpLib.StringToDouble(tmpFldProp, 0));
                            }
                            // UniqueId comes from the whole result set, so every populated field
                            // gets the same SearchId.
                            if (resultSet.Properties.TryGetValue("UniqueId", out tmpFldProp))
                            {
                                fld.SearchId = FpLib.StringToDecimal(tmpFldProp, 0);
                            }
                            fld.SearchIdString = tmpRecSearchId;
                            fld.InputFrom = tmpRecSource;
                            fld.InputMode = InputMode.PrePopulated;
                        }
                    }
                }
                ApplyFieldSkips();
                // Calc runs after skips and before MakeTitle, so the title reads calculated
                // values.
                Calc();
                MakeTitle();
            }
            else
                throw new InvalidOperationException("Form is locked");
        }
        public DtoSearchRequest ToSearchRequest()
        {
            // Each call creates a new GUID search id. Device location comes from the lock
            // properties and falls back to 0 when missing or unparseable.
            return new DtoSearchRequest()
            {
                SearchFormDefId = FormDef.FormDefId,
                UserName = GetFormProperty(FormProperty.User),
                SubmittedDateTimeUtc = _dateTimeProvider.GetUtcNow().DateTime,
                SearchParameters = FieldsToDictionary(),
                SearchId = System.Guid.NewGuid().ToString(),
                DeviceLatitude = FpLib.StringToDouble(GetFormProperty(FormProperty.LockLatitude), 0),
                DeviceLongitude = FpLib.StringToDouble(GetFormProperty(FormProperty.LockLongitude), 0),
                DeviceLocationAccuracyM = FpLib.StringToDouble(GetFormProperty(FormProperty.LockLocationAccuracyM), 0)
            };
        }
        /// <summary>
        /// Keyed by each field's AltFieldName. Non-embedded media fields send their zero-padded
        /// media id joined to the media type with a dot. Smart fields send their formatted text,
        /// and all other fields send raw text.
        /// </summary>
        private Dictionary<string, string> FieldsToDictionary()
        {
            var allFields = new Dictionary<string, string>();
            foreach (IFpField field in Fields)
            {
                IFpFieldTypeDef fieldTypeDef = field.FieldDef.DataDef.FieldTypeDef;
                string textValue;
                if (fieldTypeDef.IsMediaType && !fieldTypeDef.IsMediaEmbeddedType)
                {
                    textValue = field.MediaId.ToString("0000000000000000000000000000") + "." + field.MediaType;
                }
                else if (fieldTypeDef.FieldTypeDesc == "Smart")
                {
                    textValue = field.TextValueFormatted;
                }
                else
                {
                    textValue = field.TextValue;
                }

                allFields.Add(field.FieldDef.AltFieldName, textValue);
            }
            return allFields;
        }

        public DtoRetrieveRequest ToRetrieveRequest()
        {
            // Unlike ToSearchRequest, this reuses the stored search id and state, and takes
            // location from the creation properties. RetrieveIds maps each field's alt name to its
            // code value.
            return new DtoRetrieveRequest()
            {
                SearchFormDefId = FpLib.StringToDecimal(GetFormProperty(FormProperty.SearchFormDefId), 0),
                UserName = GetFormProperty(FormProperty.User),
                SubmittedDateTimeUtc = _dateTimeProvider.GetUtcNow().DateTime,
                StateData = GetFormProperty(FormProperty.SearchStateData),
                SearchId = GetFormProperty(FormProperty.SearchId),
                RetrieveIds = Fields.ToDictionary(f => f.FieldDef.AltFieldName, f => f.CodeValue),
                DeviceLatitude = FpLib.StringToDouble(GetFormProperty(FormProperty.CreateLatitude), 0),
                DeviceLongitude = FpLib.StringToDouble(GetFormProperty(FormProperty.CreateLongitude), 0),
                DeviceLocationAccuracyM = FpLib.StringToDouble(GetFormProperty(FormProperty.CreateLocationAccuracyM), 0),
            };
        }


        public string PreviewText()
        {
            // The title, then each field's prompt and formatted text.
            StringBuilder result = new StringBuilder();
            result.AppendLine(Title);
            // Iterates the full field list, so skipped and invisible fields are included.
            foreach (IFpField field in this.Fields)
            {
                result.AppendLine(field.FieldDef.Prompt + ": " + field.TextValueFormatted);
            }
            return result.ToString();
        }

        public void PrintItemReset()
        {
            _printItemIndex = 0;
        }

        public IFpPrintItem PrintItemNext()
        {
            // The visible print rules in PrintOrderId order; null once all have been given.
            List<IFpPrintItem> printItems = FormDef.PrintDefs.Where(p => !p.IsInvisible).OrderBy(p => p.PrintOrderId).OfType<IFpPrintItem>().ToList();
            // The list is rebuilt on each call, and the cursor advances only when an item is
            // returned. With three visible print definitions, successive calls return the first,
            // second and third, then null until PrintItemReset.
            return _printItemIndex < printItems.Count ? printItems[_printItemIndex++] : null;
        }

        public string ToJson(bool compress)
        {
            // Serializes through the crypto provider, so the provider set by a constructor or
            // PostDeserialize must be present.
            return this.SerializeToString(_cryptoCompProvider, compress);
        }

        public override string ToString()
        {
            return this.ToString(0);
        }

        /// <summary>
        /// Builds a text dump of the form. Each indent level adds five spaces, labels are padded to
        /// 24 characters, and subforms are written by calling this method with the next level.
        /// </summary>
        public string ToString(int indentLevel)
        {
            // Starting from the outermost indent, indent to the specified level.
            // This supports recursion for subforms.
            string indentSpaces = new string(' ', indentLevel * 5);
            int propNamePad = 24;


            StringBuilder result = new StringBuilder();
            // Form properties            
            result.AppendLine(indentSpaces + "FORM OVERVIEW:");
            result.AppendLine(indentSpaces + "Form name:".PadRight(propNamePad) + FormDef.FormName);
            result.AppendLine(indentSpaces + "Form initials:".PadRight(propNamePad) + FormDef.FormInits);
            result.AppendLine(indentSpaces + "Form title:".PadRight(propNamePad) + Title);
            result.AppendLine(indentSpaces + "Form state:".PadRight(propNamePad) + GetFormProperty(FormProperty.FormState));
            result.AppendLine(indentSpaces + "Form locked:".PadRight(propNamePad) + IsLocked.ToString());
            result.AppendLine(indentSpaces + "Form type:".PadRight(propNamePad) + FormDef.FormType.ToString());
            result.AppendLine(indentSpaces + "Form ID:".PadRight(propNamePad) + FormId.ToString());
            // The creation time, system and device are decoded from the form id by FpIdClient.
            result.AppendLine(indentSpaces + "Date time from FormID:".PadRight(propNamePad) + FpIdClient.GetDateTimeFromId(FormId).ToString());
            result.AppendLine(indentSpaces + "System ID from FormID:".PadRight(propNamePad) + FpIdClient.GetSystemIdFromId(FormId).ToString());
            result.AppendLine(indentSpaces + "Device ID from Form ID:".PadRight(propNamePad) + FpIdClient.GetDeviceIdFromId(FormId).ToString());
            result.AppendLine(indentSpaces + "Created by:".PadRight(propNamePad) + GetFormProperty(FormProperty.User));
            result.AppendLine(indentSpaces + "Created at (local):".PadRight(propNamePad) + CreateDateTimeLocal.DateTime.ToString("G"));
            result.AppendLine(indentSpaces + "Created Lat/Lon:".PadRight(propNamePad) + GetFormProperty(FormProperty.CreateLatitude) + "," + GetFormProperty(FormProperty.CreateLongitude));
            result.AppendLine(indentSpaces + "Locked Lat/Lon:".PadRight(propNamePad) + GetFormProperty(FormProperty.LockLatitude) + "," + GetFormProperty(FormProperty.LockLongitude));
            result.AppendLine("");
            result.AppendLine(indentSpaces + "FORM PROPERTIES:");
            foreach (IFpProperty p in FormProperties.OrderBy(p => p.PropertyName).ToList())
            {
                result.AppendLine(indentSpaces + (p.PropertyName + ":").PadRight(propNamePad) + p.PropertyValue);
            }
            result.AppendLine();
            result.AppendLine(indentSpaces + "FIELDS:");
            // Fields
            foreach (IFpField field in this.Fields)
            {
                // Skipped fields are still listed, preceded by the FieldId of the field that
                // skipped them.
                if (field.SkippedFrom > 0)
                {
                    result.AppendLine(indentSpaces + "(Skipped from:      " + field.SkippedFrom.ToString() + ")");
                }
                string fldPrompt;
                if (field.FieldDef.RepeatingMax > 1)
                {
                    // Repeating fields get their index appended to the prompt, for example "Item
                    // 2".
                    fldPrompt = field.FieldDef.Prompt + " " + field.RepeatingIndex.ToString();
                }
                else
                {
                    fldPrompt = field.FieldDef.Prompt;
                }
                result.AppendLine(indentSpaces + "Prompt:".PadRight(propNamePad) + fldPrompt);
                result.AppendLine(indentSpaces + "Section Id:".PadRight(propNamePad) + field.FieldDef.SectionId.ToString());
                result.AppendLine(indentSpaces + "Field Id:".PadRight(propNamePad) + field.FieldId.ToString());
                result.AppendLine(indentSpaces + "Display Order Id:".PadRight(propNamePad) + field.FieldDef.DisplayOrderId.ToString());
                result.AppendLine(indentSpaces + "Repeating index:".PadRight(propNamePad) + field.RepeatingIndex.ToString());
                result.AppendLine(indentSpaces + "Validated:".PadRight(propNamePad) + field.IsValidated.ToString());
                result.AppendLine(indentSpaces + "Formatted Text:".PadRight(propNamePad) + field.TextValueFormatted);
                result.AppendLine(indentSpaces + "Raw Text:".PadRight(propNamePad) + field.TextValue);
                result.AppendLine(indentSpaces + "Code:".PadRight(propNamePad) + field.CodeValue);
                result.AppendLine(indentSpaces + "Numeric:".PadRight(propNamePad) + field.NumericValue.ToString());
                result.AppendLine(indentSpaces + "IsLocked:".PadRight(propNamePad) + field.IsLocked.ToString());
                result.AppendLine(indentSpaces + "Read only:".PadRight(propNamePad) + field.FieldDef.IsReadOnly.ToString());
                result.AppendLine(indentSpaces + "Visible:".PadRight(propNamePad) + field.FieldDef.Visibility.ToString());
                result.AppendLine(indentSpaces + "Data type:".PadRight(propNamePad) + field.FieldDef.DataDef.FieldTypeDef.FieldTypeDesc);
                result.AppendLine(indentSpaces + "Dictionary Name:".PadRight(propNamePad) + field.FieldDef.DataDef.DefName);
                result.AppendLine(indentSpaces + "Alt Field Name:".PadRight(propNamePad) + field.FieldDef.AltFieldName);
                result.AppendLine(indentSpaces + "ImportFieldName:".PadRight(propNamePad) + field.FieldDef.DataDef.ImportFieldName);
                result.AppendLine(indentSpaces + "Last edited UTC:".PadRight(propNamePad) + field.FieldEditTimestamp.DateTime.ToString("G"));
                result.AppendLine(indentSpaces + "Input from:".PadRight(propNamePad) + field.InputFrom);
                result.AppendLine(indentSpaces + "Search Id:".PadRight(propNamePad) + field.SearchId.ToString());
                result.AppendLine(indentSpaces + "Search Id string:".PadRight(propNamePad) + field.SearchIdString);
                result.AppendLine(indentSpaces + "Input mode:".PadRight(propNamePad) + field.InputMode.ToString());
                result.AppendLine(indentSpaces + "Checksum:".PadRight(propNamePad) + field.FieldChecksum);
                // Shows the stored checksum next to a freshly calculated one, using the same false
                // argument that Verify uses.
                result.AppendLine(indentSpaces + "Calculated checksum:".PadRight(propNamePad) + field.GetFieldChecksum(false));
                result.AppendLine(indentSpaces + "Algorithm version:".PadRight(propNamePad) + field.AlgorithmVersion.ToString());
                if (!string.IsNullOrEmpty(field.MediaChecksum))
                {
                    result.AppendLine(indentSpaces + "Media ID:".PadRight(propNamePad) + field.MediaId.ToString());
                    result.AppendLine(indentSpaces + "Media checksum:".PadRight(propNamePad) + field.MediaChecksum);
                    result.AppendLine(indentSpaces + "Media type:".PadRight(propNamePad) + field.MediaType);
                    result.AppendLine(indentSpaces + "Media key version:".PadRight(propNamePad) + field.MediaKeyVersion.ToString());
                    result.AppendLine(indentSpaces + "Signing key SHA256:".PadRight(propNamePad) + field.SigningKeySha256);
                }
                if (field.SubForms != null && field.SubForms.Count > 0)
                {
                    result.AppendLine();
                    result.AppendLine("SUBFORM(S)");
                    result.AppendLine();
                    foreach (IFpForm subForm in field.SubForms)
                    {
                        result.Append(subForm.ToString(indentLevel + 1));
                        result.AppendLine();
                    }
                    result.AppendLine("END SUBFORM(S)");
                }
                result.AppendLine();
            }
            return result.ToString();
        }

        /// <summary>
        /// Compares each unskipped field's stored checksum with a recalculated one. With no
        /// mismatches it returns "OK". With mismatches in fields X and Y it returns "Checksum fail,
        /// X, Y". If an exception occurs, the partial list is discarded and the error message is
        /// returned.
        /// </summary>
        public string Verify()
        {
            // Check field integrity
            StringBuilder sb = new StringBuilder();
            string verifyResult = string.Empty;
            try
            {
                foreach (IFpField field in Fields)
                {
                    // Skipped fields are not checked.
                    if (field.SkippedFrom == 0)
                    {
                        if (field.FieldChecksum != field.GetFieldChecksum(false))
                        {
                            sb.Append(", " + field.FieldDef.AltFieldName);
                        }
                    }
                }
                verifyResult = sb.ToString();
            }
            catch (Exception ex)
            {
                verifyResult = "Error checking checksum: " + ex.Message;
                return verifyResult;
            }

            if (string.IsNullOrEmpty(verifyResult))
            {
                verifyResult = "OK";
            }
            else
            {
                verifyResult = "Checksum fail" + verifyResult;
            }

            return verifyResult;
        }

        /// <summary>
        /// Finds the first unlocked field, in _fields order, whose alt name equals the given name
        /// ignoring case. A sectionId of 0 or less searches every section. It returns null when
        /// nothing matches.
        /// </summary>
        private IFpField MatchField(string altFieldName, int sectionId)
        {
            // Clone into exact section or unset into any section
            List<IFpField> tmpFields = sectionId > 0
                ? _fields.Where(x => x.FieldDef.AltFieldName.Equals(altFieldName, StringComparison.CurrentCultureIgnoreCase) && x.FieldDef.SectionId == sectionId && !x.IsLocked).ToList()
                : _fields.Where(x => x.FieldDef.AltFieldName.Equals(altFieldName, StringComparison.CurrentCultureIgnoreCase) && !x.IsLocked).ToList();

            if (tmpFields.Count == 0)
            {
                return null;
            }
            else
            {
                // If there are more than one match, then return the first match
                return tmpFields[0];
            }
        }

        /// <summary>
        /// Recalculates every field, skipped ones included. Each field's stored checksum is
        /// refreshed by passing true, and the form's Value property is set to the sum of all
        /// numeric values. For example, fields holding 2.5 and 4 give "6.5". SetFormState calls
        /// this before locking, so the values and checksums are final when the form becomes
        /// read-only.
        /// </summary>
        public void Calc()
        {
            if (!IsLocked)
            {
                // Loop through ALL fields to calculate their values
                //  if skipped this will still calculate the result
                double tmpVal = 0;
                foreach (IFpField menuField in _fields)
                {
                    menuField.Calc();
                    menuField.GetFieldChecksum(true);
                    tmpVal += menuField.NumericValue;
                }
                SetProp(FormPropertyWriteable.Value, tmpVal.ToString());
                _isDirty = true;
            }
            else
                throw new InvalidOperationException("Form is locked");
        }

        public bool MakeTitle()
        {
            bool titleChanged = false;
            if (!IsLocked)
            {
                // Unlocked subforms of visible, unskipped fields rebuild their titles first.
                foreach (IFpForm subForm in _filteredFields.SelectMany(f => f.SubForms).Where(f => !f.IsLocked))
                {
                    subForm.MakeTitle();
                }

                // Each of the up to four title slots takes the first field carrying that
                // definition id. A slot whose id matches no field contributes nothing.
                IFpField field1 = _fields.FirstOrDefault(x => x.FieldDef.FieldDefId == FormDef.TitleFieldDefId1);
                IFpField field2 = _fields.FirstOrDefault(x => x.FieldDef.FieldDefId == FormDef.TitleFieldDefId2);
                IFpField field3 = _fields.FirstOrDefault(x => x.FieldDef.FieldDefId == FormDef.TitleFieldDefId3);
                IFpField field4 = _fields.FirstOrDefault(x => x.FieldDef.FieldDefId == FormDef.TitleFieldDefId4);

                var newTitle = new StringBuilder();
                // Non-empty formatted texts are joined with single spaces and the trailing space
                // is trimmed. For example, "Smith", an empty value and "12 High St" give "Smith 12
                // High St".
                if (field1 != null && !string.IsNullOrEmpty(field1.TextValueFormatted))
                {
                    newTitle.Append(field1.TextValueFormatted);
                    newTitle.Append(" ");
                }
                if (field2 != null && !string.IsNullOrEmpty(field2.TextValueFormatted))
                {
                    newTitle.Append(field2.TextValueFormatted);
                    newTitle.Append(" ");
                }
                if (field3 != null && !string.IsNullOrEmpty(field3.TextValueFormatted))
                {
                    newTitle.Append(field3.TextValueFormatted);
                    newTitle.Append(" ");
                }
                if (field4 != null && !string.IsNullOrEmpty(field4.TextValueFormatted))
                {
                    newTitle.Append(field4.TextValueFormatted);
                    newTitle.Append(" ");
                }

                // AFT Requirements: A4P-GMW AFT-Location Title: length The form title must be preread to 100 chars 
                string newTitleFinal = newTitle.ToString().Trim();
                if (newTitleFinal.Length > 100)
                {
                    // Titles over 100 characters are cut to 97 characters plus three dots, staying
                    // within the 100 limit.
                    newTitleFinal = FpLib.TruncateString(newTitleFinal, 97) + "...";
                }

                // When no title field has text, the definition's default title is used.
                if (string.IsNullOrEmpty(newTitleFinal))
                    newTitleFinal = FormDef.DefaultTitle;

                // The property is written only when the text changes, so an unchanged title does
                // not mark the form dirty. The return value reports whether a change happened.
                if (this.Title != newTitleFinal)
                {
                    titleChanged = true;
                    SetProp(FormPropertyWriteable.Title, newTitleFinal);
                    _isDirty = true;
                    OnPropertyChanged("Title");
                }
            }
            else
                throw new InvalidOperationException("Form is locked");
            return titleChanged;
        }

        public void FillWithTestData()
        {
            if (!IsLocked)
            {
                foreach (IFpField field in _fields)
                {
                    // Each field fills in its own test value.
                    field.FillWithTestData();
                }
            }
            else
                throw new InvalidOperationException("Form is locked");
        }

        /// <summary>
        /// Locks each field and then the form. Calling it on an already locked form throws, so
        /// SetFormState calls it at most once per transition.
        /// </summary>
        public void ForceLock()
        {
            if (!IsLocked)
            {
                foreach (IFpField field in _fields)
                {
                    field.ForceLock();
                }
                // After this point SetProp, Calc, MakeTitle and the AutoPopulate overloads throw,
                // and WorkflowStage ignores writes.
                _isLocked = true;
                // No OnPropertyChanged needed as there should be no UI interaction
            }
            else
                throw new InvalidOperationException("Form is locked");
        }

        /// <summary>
        /// Checks only the filtered fields, so skipped and invisible fields never count as errors.
        /// Every field is validated, with no early exit, so each field's validation state is
        /// refreshed. The number of failures is stored for ValidationFieldCount.
        /// </summary>
        public bool ValidateFields()
        {
            bool success = true;
            int errorCount = 0;
            foreach (IFpField field in FilteredFields)
            {
                if (!field.Validate())
                {
                    success = false;
                    errorCount++;
                }
            }
            _validationFieldCount = errorCount;
            return success;
        }

        public bool ChangeState(FormState targetState, string reason, IFpDateTime migUtcDateTime)
        {
            // Forwards with location and accuracy all set to zero.
            return ChangeState(targetState, reason, 0, 0, 0, migUtcDateTime);
        }

        [Obsolete("Deprecated, please use overload which includes accuracyMetres to supply accuracy in metres.")]
        public bool ChangeState(FormState targetState, string reason, double latitude, double longitude, IFpDateTime migUtcDateTime)
        {
            return ChangeState(targetState, reason, latitude, longitude, 0, migUtcDateTime);
        }

        /// <summary>
        /// Allowed transitions are as follows. From NotCompleted, any target is allowed, including
        /// NotCompleted itself. From PreAccepted, only Accepted. From Completed: Accepted,
        /// ReworkRequested or Retrying. From Accepted: WorkflowCompleted, Locked or Retrying. Any
        /// other pairing returns false without changes, and a locked form throws.
        /// </summary>
        public bool ChangeState(FormState targetState, string reason, double latitude, double longitude, double accuracyMetres, IFpDateTime migUtcDateTime)
        {
            if (!IsLocked)
            {
                switch (FormState)
                {
                    case FormState.NotCompleted:
                        return SetFormState(targetState, latitude, longitude, accuracyMetres, reason, migUtcDateTime);
                    case FormState.PreAccepted:
                        if (targetState == FormState.Accepted)
                        {
                            return SetFormState(targetState, latitude, longitude, accuracyMetres, reason, migUtcDateTime);
                        }
                        break;
                    case FormState.Completed:
                        if ((targetState == FormState.Accepted)
                            || (targetState == FormState.ReworkRequested)
                            || (targetState == FormState.Retrying))
                        {
                            return SetFormState(targetState, latitude, longitude, accuracyMetres, reason, migUtcDateTime);
                        }
                        break;
                    case FormState.Accepted:
                        if ((targetState == FormState.WorkflowCompleted)
                            || (targetState == FormState.Locked)
                            || (targetState == FormState.Retrying))
                        {
                            return SetFormState(targetState, latitude, longitude, accuracyMetres, reason, migUtcDateTime);
                        }
                        break;
                }
            }
            else
                throw new InvalidOperationException("Form is locked");
            return false;
        }

        [Obsolete("Deprecated, please use overload which includes accuracyMetres.")]
        private bool SetFormState(FormState targetState, double latitude, double longitude, string reason, IFpDateTime migUtcDateTime)
        {
            return SetFormState(targetState, latitude, longitude, 0, reason, migUtcDateTime);
        }

        /// <summary>
        /// Returns true with no changes when the form is already in the target state. Accepted
        /// records acceptance time and location and recalculates. Locked, ReworkRequested and
        /// Retrying record lock data, recalculate and lock. WorkflowCompleted does the same but
        /// only if validation passes, otherwise it returns false with nothing changed. Any other
        /// target only stores the state.
        /// </summary>
        private bool SetFormState(FormState targetState, double latitude, double longitude, double accuracyMetres, string reason, IFpDateTime migUtcDateTime)
        {
            if (!IsLocked)
            {
                var state = FormState;
                if (state != targetState)
                {
                    if (targetState == FormState.Accepted)
                    {
                        SetProp(FormPropertyWriteable.AcceptDateTimeLocal, _dateTimeProvider.GetNow().DateTimeString);
                        SetProp(FormPropertyWriteable.AcceptDateTimeUtc, _dateTimeProvider.GetUtcNow().DateTimeString);
                        SetProp(FormPropertyWriteable.AcceptLatitude, latitude.ToString(CultureInfo.InvariantCulture));
                        SetProp(FormPropertyWriteable.AcceptLongitude, longitude.ToString(CultureInfo.InvariantCulture));
                        SetProp(FormPropertyWriteable.AcceptLocationAccuracyM, accuracyMetres.ToString(CultureInfo.InvariantCulture));

                        if (migUtcDateTime != null)
                        {
                            SetProp(FormPropertyWriteable.AcceptDateTimeMigUtc, migUtcDateTime.DateTimeString);
                        }

                        if (!String.IsNullOrEmpty(reason))
                        {
                            SetProp(FormPropertyWriteable.AcceptReason, reason);
                        }
                        // The state is stored under the FormState enum name, the same name the
                        // FormState getter reads back.
                        SetProp(FormPropertyWriteable.FormState.ToString(), targetState.ToString());
                        // Accepting recalculates values and checksums but leaves the form
                        // editable.
                        Calc();
                        _isDirty = true;
                        OnPropertyChanged("FormState");
                        return true;
                    }
                    // These three targets all write lock time and location and end with ForceLock,
                    // so the form becomes read-only.
                    if (targetState == FormState.Locked || targetState == FormState.ReworkRequested || targetState == FormState.Retrying)
                    {
                        SetProp(FormPropertyWriteable.LockDateTimeLocal, _dateTimeProvider.GetNow().DateTimeString);
                        SetProp(FormPropertyWriteable.LockDateTimeUtc, _dateTimeProvider.GetUtcNow().DateTimeString);
                        SetProp(FormPropertyWriteable.LockLatitude, latitude.ToString(CultureInfo.InvariantCulture));
                        SetProp(FormPropertyWriteable.LockLongitude, longitude.ToString(CultureInfo.InvariantCulture));
                        SetProp(FormPropertyWriteable.LockLocationAccuracyM, accuracyMetres.ToString(CultureInfo.InvariantCulture));

                        if (migUtcDateTime != null)
                        {
                            SetProp(FormPropertyWriteable.LockDateTimeMigUtc, migUtcDateTime.DateTimeString);
                        }

                        if (!String.IsNullOrEmpty(reason))
                        {
                            SetProp(FormPropertyWriteable.LockReason, reason);
                        }
                        SetProp(FormPropertyWriteable.FormState.ToString(), targetState.ToString());
                        Calc();
                        _isDirty = true;
                        // Runs after every SetProp and Calc call, because both throw once the form
                        // is locked.
                        ForceLock();
                        _isDirty = true;
                        OnPropertyChanged("FormState");
                        return true;
                    }
                    if (targetState == FormState.WorkflowCompleted)
                    {
                        // Validation gates the transition. On failure nothing is written and false
                        // is returned.
                        if (ValidateFields())
                        {
                            SetProp(FormPropertyWriteable.LockDateTimeLocal, _dateTimeProvider.GetNow().DateTimeString);
                            SetProp(FormPropertyWriteable.LockDateTimeUtc, _dateTimeProvider.GetUtcNow().DateTimeString);
                            SetProp(FormPropertyWriteable.LockLatitude, latitude.ToString(CultureInfo.InvariantCulture));
                            SetProp(FormPropertyWriteable.LockLongitude, longitude.ToString(CultureInfo.InvariantCulture));
                            SetProp(FormPropertyWriteable.LockLocationAccuracyM, accuracyMetres.ToString(CultureInfo.InvariantCulture));

                            if (migUtcDateTime != null)
                            {
                                SetProp(FormPropertyWriteable.LockDateTimeMigUtc, migUtcDateTime.DateTimeString);
                            }

                            if (!String.IsNullOrEmpty(reason))
                            {
                                SetProp(FormPropertyWriteable.LockReason, reason);
                            }
                            SetProp(FormPropertyWriteable.FormState.ToString(), targetState.ToString());
                            Calc();
                            ForceLock();
                            _isDirty = true;
                            OnPropertyChanged("FormState");
                            return true;
                        }
                        else
                            return false; // Not valid
                    }
                    else
                    {
                        // Other targets, such as Completed or PreAccepted, store only the state,
                        // with no timestamps or location.
                        SetProp(FormPropertyWriteable.FormState.ToString(), targetState.ToString());
                        _isDirty = true;
                        OnPropertyChanged("FormState");
                        return true;
                    }
                }
                return true;
            }
            else
                throw new InvalidOperationException("Form is locked");
        }

        public int CountOfFieldsInSection(int sectionId)
        {
            // Counts every field in the section, including skipped, invisible and repeated ones.
            return _fields.Count(x => x.FieldDef.SectionId == sectionId);
        }

        /// <summary>
        /// Appends a new instance of a repeating field after its last sibling. The new FieldId is
        /// taken from the gap before the next field in the list. The new instance gets a copy of
        /// the definition, the indexes are renumbered and the cursor jumps to it. It returns null
        /// when the repeat limit is reached or the gap leaves no id. For example, a last sibling at
        /// 30000 followed by 40000 gives a new field at 30100.
        /// </summary>
        public IFpField AddRepeatingField(IFpField currentField)
        {
            if (!IsLocked)
            {
                IFpField lastField = GetLastRepeatingSiblingField(currentField); // get the current last entry of the repeating group
                if (lastField != null)
                {
                    int tmpFieldId = GetRepeatingFieldId(lastField);
                    if (tmpFieldId > 0)
                    {
                        IFpField newRepeat = MakeField(lastField.FieldDef.Copy<IFpFieldDef>(), tmpFieldId);
                        _fields.Add(newRepeat);
                        _isDirty = true;
                        // Sorting places the new id right after its sibling, which
                        // GetRepeatingFieldId relies on for the next insert.
                        _fields.Sort();
                        SetRepeatingIndex(newRepeat);
                        GoToField(MoveType.Jump, tmpFieldId);
                        // Under RepeatingLock, the previous last instance is locked when a new one
                        // is added, so earlier entries become read-only.
                        if (lastField.FieldDef.RepeatingLock && !lastField.IsLocked)
                        {
                            lastField.Lock(FormState.WorkflowCompleted);
                        }
                        return newRepeat;
                    }
                }
            }
            else
                throw new InvalidOperationException("Form is locked");
            return null;
        }

        private IEnumerable<IFpField> AddRepeatingFields(IEnumerable<IFpField> currentFields)
        {
            List<IFpField> newFields = new List<IFpField>();
            foreach (var field in currentFields)
            {
                // Only fields still under their repeat limit get a new instance.
                if (CanAddRepeatingField(field))
                {
                    IFpField newField = AddRepeatingField(field);
                    newFields.Add(newField);
                }
            }
            return newFields;
        }

        /// <summary>
        /// Removes one repeat instance, from index 2 upward, then renumbers the remaining unlocked
        /// siblings and moves the cursor to the instance just before it. Index 1 can never be
        /// removed this way.
        /// </summary>
        public void RemoveRepeatingField(IFpField field)
        {
            if (IsLocked)
                throw new InvalidOperationException("Form is locked");
            if (field.RepeatingIndex < 2)
                throw new InvalidOperationException("Field must have a RepeatingIndex > 1");
            _fields.Remove(field);
            _isDirty = true;
            IFpField previousField = _fields.Where(f => f.FieldDef.FieldDefId == field.FieldDef.FieldDefId && f.RepeatingIndex == field.RepeatingIndex - 1).FirstOrDefault();
            if (previousField == null)
                throw new InvalidOperationException("Failed to find previous repeating field");
            SetRepeatingIndex(previousField);
            GoToField(MoveType.Jump, previousField.FieldId);
        }

        public bool CanAddRepeatingField(IFpField currentField)
        {
            if (IsLocked)
                return false;
            // The limit counts existing instances of the same definition. With RepeatingMax 3 and
            // three instances present, no more can be added.
            return (CountExistingRepeatingFields(currentField) < currentField.FieldDef.RepeatingMax);
        }
        /// <summary>
        /// Also requires the last existing instance to validate, because AddRepeatingField locks
        /// that instance when RepeatingLock is set.
        /// </summary>
        public bool CanAddRepeatingLockField(IFpField currentField)
        {
            IFpField lastField = GetLastRepeatingSiblingField(currentField);
            return (CanAddRepeatingField(currentField) && lastField != null && lastField.Validate());
        }

        private int CountExistingRepeatingFields(IFpField currentField)
        {
            if (currentField == null)
            {
                return 0;
            }
            else
            {
                int fieldDefId = currentField.FieldDef.FieldDefId;
                // Counts every instance sharing the definition id in the full field list.
                return Fields.Count(x => x.FieldDef.FieldDefId == fieldDefId); // number of fields with the same def
            }
        }

        /// <summary>
        /// Gives instances of one definition their 1-based position in FieldId order. Locked
        /// instances keep their stored index but still take up a position. With instances at 30000
        /// (locked, index 1), 30100 and 30200, the latter two get 2 and 3.
        /// </summary>
        private void SetRepeatingIndex(IFpField currentField)
        {
            IFpField[] fieldsList = _fields.Where(f => f.FieldDef.FieldDefId == currentField.FieldDef.FieldDefId)
                                          .OrderBy(f => f.FieldId).ToArray();

            for (int i = 0; i < fieldsList.Count(); i++)
            {
                if (!fieldsList[i].IsLocked)
                {
                    fieldsList[i].RepeatingIndex = (i + 1);
                }
            }
        }

        private IFpField GetLastRepeatingSiblingField(IFpField field)
        {
            // The sibling with the highest FieldId, or null if no field carries this definition.
            return _fields.Where(f => f.FieldDef.FieldDefId == field.FieldDef.FieldDefId)
                         .OrderBy(f => f.FieldId)
                         .LastOrDefault();
        }

        /// <summary>
        /// New ids fill the gap after the last sibling. A gap above 100 adds 100, a gap from 11 to
        /// 100 adds 10, and a gap from 1 to 10 adds 1. A gap of 0 or less, or a field already at
        /// its repeat limit, returns 0. With the standard spacing, repeats of 20000 go to 20100,
        /// 20200 and so on, until 29900 leaves a gap of 100 and steps drop to 10.
        /// </summary>
        private int GetRepeatingFieldId(IFpField currentField)
        {
            if (CanAddRepeatingField(currentField))
            {
                // This default gap applies when the field is last in the list, so its repeats
                // always step by 100.
                int tmpInteger = FIELD_ID_INTERVAL; // must be greater than 10.
                IFpField nextField = null;
                int thisIndex = _fields.IndexOf(currentField);
                if (thisIndex < (_fields.Count - 1)) // this misses the last item, but it would mean the currentField would have no added space after it.
                {
                    nextField = _fields[(thisIndex + 1)];
                }
                if (nextField != null)
                {
                    tmpInteger = nextField.FieldId - currentField.FieldId;
                }
                if (tmpInteger <= 0)
                {
                    // There is no room for more repeats due to things not being in consecutive order
                    return 0;
                }
                else if (tmpInteger <= 10)
                {
                    return currentField.FieldId + 1;
                }
                else if (tmpInteger <= 100)
                {
                    return currentField.FieldId + 10;
                }
                else
                {
                    return currentField.FieldId + 100;
                }
            }
            return 0;
        }

        /// <summary>
        /// Recomputes skips first, so navigation follows the current values, then picks a
        /// destination from the filtered list and updates the cursor and its id. If the current
        /// field is no longer in the filtered list, its index is -1, so both Next and Prev land on
        /// the first filtered field. First and Last need at least one visible, unskipped field.
        /// </summary>
        public IFpField GoToField(MoveType moveType, int jumpToFieldId = 0)
        {
            IFpField destinationField = null;
            if (_fields != null && _fields.Count > 0)
            {
                ApplyFieldSkips();
                int currentFieldIndex = 0;
                if (_currentField != null)
                {
                    currentFieldIndex = _filteredFields.IndexOf(_currentField);
                }
                switch (moveType)
                {
                    case MoveType.First:
                        destinationField = _filteredFields[0];
                        break;
                    case MoveType.Jump:
                        // Jumping to a field that is skipped, invisible or absent yields null,
                        // which clears the cursor.
                        destinationField = _filteredFields.Where(x => x.FieldId == jumpToFieldId).FirstOrDefault();
                        break;
                    case MoveType.Last:
                        destinationField = _filteredFields.Last();
                        break;
                    case MoveType.Next:
                        // Next from the last field yields null and clears the cursor. The NonVal
                        // variant below behaves the same in this code.
                        if (currentFieldIndex < (_filteredFields.Count - 1))
                        {
                            destinationField = _filteredFields[currentFieldIndex + 1];
                        }
                        break;
                    case MoveType.NextNonVal:
                        if (currentFieldIndex < (_filteredFields.Count - 1))
                        {
                            destinationField = _filteredFields[currentFieldIndex + 1];
                        }
                        break;
                    case MoveType.NextSec:
                        destinationField = GetNextSectionField(_currentField);
                        break;
                    case MoveType.None:
                        destinationField = _currentField;
                        break;
                    case MoveType.Prev:
                        // Prev at the first field stays on the first field instead of returning
                        // null.
                        if (currentFieldIndex > 0)
                        {
                            destinationField = _filteredFields[currentFieldIndex - 1];
                        }
                        else
                        {
                            destinationField = _filteredFields[0];
                        }
                        break;
                    case MoveType.PrevNonVal:
                        if (currentFieldIndex > 0)
                        {
                            destinationField = _filteredFields[currentFieldIndex - 1];
                        }
                        else
                        {
                            destinationField = _filteredFields[0];
                        }
                        break;
                    case MoveType.PrevSec:
                        destinationField = GetPreviousSectionField(_currentField);
                        break;
                    // Done leaves the destination null, so the cursor is cleared and the id
                    // becomes 0.
                    case MoveType.Done:
                        break;
                }
                _currentField = destinationField;
                _currentFieldId = destinationField != null ? destinationField.FieldId : 0;
                OnPropertyChanged("CurrentField");
                OnPropertyChanged("CurrentFieldId");
            }
            return destinationField;
        }

        /// <summary>
        /// For each unskipped field, collects the form definition triggered by its no-or-empty
        /// value, or else by its yes-or-populated value. At most one id is taken per field, and the
        /// same id can appear more than once when several fields trigger it.
        /// </summary>
        public decimal[] GetConditionalFormDefIds()
        {
            List<decimal> conditionalForms = new List<decimal>();
            foreach (IFpField field in _fields.Where(f => f.SkippedFrom == 0))
            {
                if (field.FieldDef.FormIfNoOrEmpty != decimal.Zero && field.IsNoOrEmpty)
                {
                    conditionalForms.Add(field.FieldDef.FormIfNoOrEmpty);
                }
                else if (field.FieldDef.FormIfYesOrPop != decimal.Zero && field.IsYesOrPop)
                {
                    conditionalForms.Add(field.FieldDef.FormIfYesOrPop);
                }
            }
            return conditionalForms.ToArray();
        }

        public string GetFormProperty(string propertyName)
        {
            FormProperty formProperty;
            // The name is matched to the enum ignoring case. An unknown name yields an empty
            // string instead of an error.
            if (Enum.TryParse(propertyName, true, out formProperty))
            {
                return GetFormProperty(formProperty);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Some properties are derived on demand. Date and time parts are split from the stored
        /// creation, acceptance and lock timestamps through FpDateTime, and definition values come
        /// from _formDef. Everything else is read from the stored list. FormDescription here always
        /// returns the definition's text, unlike the FormDescription property, which prefers a
        /// stored override.
        /// </summary>
        public string GetFormProperty(FormProperty formProperty)
        {
            if (_formProperties == null)
            {
                return string.Empty;
            }

            switch (formProperty)
            {
                case FormProperty.None:
                    return string.Empty;
                case FormProperty.AcceptDateLocal:
                    var tmpAcceptDate = new FpDateTime(GetProp(FormProperty.AcceptDateTimeLocal));
                    return new FpDateTime(tmpAcceptDate.Date).DateTimeString;
                case FormProperty.AcceptDateUtc:
                    var tmpAcceptDateUtc = new FpDateTime(GetProp(FormProperty.AcceptDateTimeUtc));
                    return new FpDateTime(tmpAcceptDateUtc.Date).DateTimeString;
                case FormProperty.AcceptTimeLocal:
                    var tmpAcceptTime = new FpDateTime(GetProp(FormProperty.AcceptDateTimeLocal));
                    return new FpDateTime(tmpAcceptTime.Time).DateTimeString;
                case FormProperty.AcceptTimeUtc:
                    var tmpAcceptTimeUtc = new FpDateTime(GetProp(FormProperty.AcceptDateTimeUtc));
                    return new FpDateTime(tmpAcceptTimeUtc.Time).DateTimeString;
                case FormProperty.AccessLevel:
                    return _formDef.AccessLevel.ToString(CultureInfo.InvariantCulture);
                case FormProperty.AltFormName:
                    return _formDef.AltFormName;
                case FormProperty.CreateDateLocal:
                    var tmpCreateDate = new FpDateTime(GetProp(FormProperty.CreateDateTimeLocal));
                    return new FpDateTime(tmpCreateDate.Date).DateTimeString;
                case FormProperty.CreateDateUtc:
                    var tmpCreateDateUtc = new FpDateTime(GetProp(FormProperty.CreateDateTimeUtc));
                    return new FpDateTime(tmpCreateDateUtc.Date).DateTimeString;
                case FormProperty.CreateTimeLocal:
                    var tmpCreateTime = new FpDateTime(GetProp(FormProperty.CreateDateTimeLocal));
                    return new FpDateTime(tmpCreateTime.Time).DateTimeString;
                case FormProperty.CreateTimeUtc:
                    var tmpCreateTimeUtc = new FpDateTime(GetProp(FormProperty.CreateDateTimeUtc));
                    return new FpDateTime(tmpCreateTimeUtc.Time).DateTimeString;
                case FormProperty.FormDescription:
                    return _formDef.FormDescription;
                case FormProperty.FormDefId:
                    // The "F0" format drops decimal places, so a definition id of 12345 is written
                    // as "12345".
                    return _formDef.FormDefId.ToString("F0", CultureInfo.InvariantCulture);
                case FormProperty.FormInits:
                    return _formDef.FormInits;
                case FormProperty.FormName:
                    return _formDef.FormName;
                case FormProperty.LockDateLocal:
                    var tmpLockDate = new FpDateTime(GetProp(FormProperty.LockDateTimeLocal));
                    return new FpDateTime(tmpLockDate.Date).DateTimeString;
                case FormProperty.LockDateUtc:
                    var tmpLockDateUtc = new FpDateTime(GetProp(FormProperty.LockDateTimeUtc));
                    return new FpDateTime(tmpLockDateUtc.Date).DateTimeString;
                case FormProperty.LockTimeLocal:
                    var tmpLockTime = new FpDateTime(GetProp(FormProperty.LockDateTimeLocal));
                    return new FpDateTime(tmpLockTime.Time).DateTimeString;
                case FormProperty.LockTimeUtc:
                    var tmpLockTimeUtc = new FpDateTime(GetProp(FormProperty.LockDateTimeUtc));
                    return new FpDateTime(tmpLockTimeUtc.Time).DateTimeString;
                case FormProperty.ProtectiveMarking:
                    return _formDef.ProtectiveMarking;
                case FormProperty.RetentionPeriodDays:
                    return _formDef.RetentionPeriodDays.ToString();
                default:
                    return GetProp(formProperty);
            }
        }

        public string GetFormChecksum()
        {
            // Without a crypto provider, for example before PostDeserialize, no checksum can be
            // made and an empty string is returned.
            if (_cryptoCompProvider == null)
            {
                return string.Empty;
            }

            // Hashes the whole serialized form, so any change to a property or field changes the
            // result.
            return _cryptoCompProvider.Sha256Hash(this.SerializeToString());
        }

        /// <summary>
        /// Builds the signing key by joining each bound field's calculated checksum with a trailing
        /// bar, giving "a|b|" for checksums a and b, and hashing the text. Order follows the
        /// filtered list, so the key depends on field order as well as values.
        /// </summary>
        public string GetSigningKey(IFpField currentField)
        {
            var boundFields = GetBoundFields(currentField);
            if (boundFields != null && boundFields.Count > 0)
            {
                var signingKey = new StringBuilder();
                foreach (var field in boundFields)
                {
                    signingKey.Append(field.GetFieldChecksum(false) + "|");
                }
                return _cryptoCompProvider.Sha256Hash(signingKey.ToString());
            }
            return FpLib.ByteToBase64(_cryptoCompProvider.MakeObfuscationKey()); // Random base64 key if no bound fields
        }

        public bool CanSign(IFpField currentField)
        {
            // All returns true for an empty sequence, so a field with no bound fields can always
            // sign.
            return GetBoundFields(currentField).All(f => f.Validate());
        }

        public bool LockBoundFields(IFpField currentField)
        {
            List<IFpField> boundFields = GetBoundFields(currentField);
            // Every bound field must validate before any is locked. Locking stops at the first
            // field whose Lock returns false, leaving the ones already locked as they are.
            return boundFields.All(f => f.Validate()) && boundFields.All(f => f.Lock(FormState));
        }

        /// <summary>
        /// Chooses the fields a signature or smart field covers. Candidates are visible, unskipped
        /// fields that are neither signatures nor smart fields and not of the same definition. If
        /// the current field's section has other candidates, binding is limited to that section;
        /// otherwise it spans the whole form. Signatures only bind fields with lower FieldIds. For
        /// example, a signature at 50000 in a section holding 30000 and 40000 binds those two.
        /// </summary>
        public List<IFpField> GetBoundFields(IFpField currentField)
        {
            var boundFields = new List<IFpField>();

            if (IsFieldInOwnSection(currentField))
            {
                if (currentField.FieldDef.DataDef.FieldTypeDef.FieldTypeDesc == "Signature")
                {
                    boundFields.AddRange(FilteredFields.Where(f => f.FieldDef.DataDef.FieldTypeDef.FieldTypeDesc != "Signature" && f.FieldDef.DataDef.FieldTypeDef.FieldTypeDesc != "Smart" && f.FieldDef.FieldDefId != currentField.FieldDef.FieldDefId && f.FieldId < currentField.FieldId));
                }
                else
                {
                    boundFields.AddRange(FilteredFields.Where(f => f.FieldDef.DataDef.FieldTypeDef.FieldTypeDesc != "Signature" && f.FieldDef.DataDef.FieldTypeDef.FieldTypeDesc != "Smart" && f.FieldDef.FieldDefId != currentField.FieldDef.FieldDefId));
                }
            }
            else
            {
                // Code for Usability fix where signature fields need to be unlocked before deleting another field other than itself in the same section        
                if (currentField.FieldDef.DataDef.FieldTypeDef.FieldTypeDesc == "Signature")
                {
                    boundFields.AddRange(FilteredFields.Where(f => f.FieldDef.DataDef.FieldTypeDef.FieldTypeDesc != "Signature" && f.FieldDef.DataDef.FieldTypeDef.FieldTypeDesc != "Smart" && f.FieldDef.FieldDefId != currentField.FieldDef.FieldDefId && f.FieldDef.SectionId == currentField.FieldDef.SectionId && f.FieldId < currentField.FieldId));
                }
                else
                {
                    boundFields.AddRange(FilteredFields.Where(f => f.FieldDef.DataDef.FieldTypeDef.FieldTypeDesc != "Signature" && f.FieldDef.DataDef.FieldTypeDef.FieldTypeDesc != "Smart" && f.FieldDef.FieldDefId != currentField.FieldDef.FieldDefId && f.FieldDef.SectionId == currentField.FieldDef.SectionId));
                }
            }
            return boundFields;
        }

        // Checks whether the current field has no other bindable fields in its own section.
        private bool IsFieldInOwnSection(IFpField currentField)
        {
            int numberOfFieldsInSection;
            if (currentField.FieldDef.DataDef.FieldTypeDef.FieldTypeDesc == "Signature")
            {
                numberOfFieldsInSection = FilteredFields.Count(f => f.FieldDef.DataDef.FieldTypeDef.FieldTypeDesc != "Signature" && f.FieldDef.DataDef.FieldTypeDef.FieldTypeDesc != "Smart" && f.FieldDef.FieldDefId != currentField.FieldDef.FieldDefId && f.FieldDef.SectionId == currentField.FieldDef.SectionId && f.FieldId < currentField.FieldId);
            }
            else
            {
                numberOfFieldsInSection = FilteredFields.Count(f => f.FieldDef.DataDef.FieldTypeDef.FieldTypeDesc != "Signature" && f.FieldDef.DataDef.FieldTypeDef.FieldTypeDesc != "Smart" && f.FieldDef.FieldDefId != currentField.FieldDef.FieldDefId && f.FieldDef.SectionId == currentField.FieldDef.SectionId);
            }
            // True means the section has no other bindable field, which makes GetBoundFields widen
            // the binding to the whole form.
            return numberOfFieldsInSection == 0;
        }

        public void SetCreateDateTime(IFpDateTime migUtcDateTime)
        {
            // Overwrites the migration creation time. Like every SetProp call, it throws on a
            // locked form.
            SetProp(FormPropertyWriteable.CreateDateTimeMigUtc, migUtcDateTime.DateTimeString);
        }

        internal void SetProp(FormPropertyWriteable formPropertyWriteable, string value)
        {
            if (!IsLocked)
            {
                // The property name is the enum member's name, which GetProp(FormProperty) must
                // match when reading.
                string propName = formPropertyWriteable.ToString();
                SetProp(propName, value);
            }
            else
                throw new InvalidOperationException("Form is locked");
        }
        /// <summary>
        /// Adds a property or updates it in place, so each name is stored once, and marks the form
        /// dirty. The list is created on first use.
        /// </summary>
        internal void SetProp(string name, string value)
        {
            if (!IsLocked)
            {
                if (_formProperties == null)
                    _formProperties = new List<IFpProperty>();

                IFpProperty formProperty = _formProperties.SingleOrDefault(s => s.PropertyName == name);
                if (formProperty != null)
                {
                    formProperty.PropertyValue = value;
                }
                else
                {
                    var tmpProperty = new FpProperty(name, value);
                    _formProperties.Add(tmpProperty);
                }
                _isDirty = true;
            }
            else
                throw new InvalidOperationException("Form is locked");
        }

        /// <summary>
        /// Scans forward from the field for the first filtered field in a different section. It
        /// returns null when the field is null or already in the last section.
        /// </summary>
        private IFpField GetNextSectionField(IFpField field)
        {
            if (field == null)
            {
                return null;
            }
            int sectionId = field.FieldDef.SectionId;

            int fieldNumber = _filteredFields.IndexOf(field);
            for (int i = fieldNumber; i < _filteredFields.Count; i++)
            {
                if (_filteredFields[i].FieldDef.SectionId != sectionId)
                {
                    return _filteredFields[i];
                }
            }

            return null; // Finished
        }
        /// <summary>
        /// Moves to the start of the current section. If the field is already at that start, it
        /// moves to the start of the previous section. With sections A (f1, f2) and B (f3, f4), f4
        /// goes to f3 and f3 goes to f1.
        /// </summary>
        private IFpField GetPreviousSectionField(IFpField field)
        {
            IFpField newField = GetStartOfSectionField(field);
            if (field == newField)
            {
                return GetStartOfPreviousSectionField(field);
            }
            else
            {
                return newField;
            }
        }
        /// <summary>
        /// Walks back until the section changes and returns the field just after that point. When
        /// no earlier section exists, it returns the first entry of the full field list.
        /// </summary>
        private IFpField GetStartOfSectionField(IFpField field)
        {
            if (field == null)
            {
                return null;
            }
            int sectionId = field.FieldDef.SectionId;

            // First reverse search for a different section
            int fieldNumber = _filteredFields.IndexOf(field);
            for (int i = fieldNumber; i >= 0; i--)
            {
                if (_filteredFields[i].FieldDef.SectionId != sectionId)
                {
                    return _filteredFields[i + 1];
                }
            }
            return _fields[0];
        }
        /// <summary>
        /// Finds the nearest earlier field in another section and returns the start of that
        /// section. When none exists, it returns the first entry of the full field list.
        /// </summary>
        private IFpField GetStartOfPreviousSectionField(IFpField field)
        {
            if (field == null)
            {
                return null;
            }
            int sectionId = field.FieldDef.SectionId;

            // First reverse search for a different section
            int fieldNumber = _filteredFields.IndexOf(field);
            for (int i = fieldNumber; i >= 0; i--)
            {
                if (_filteredFields[i].FieldDef.SectionId != sectionId)
                {
                    return GetStartOfSectionField(_filteredFields[i]);
                }
            }
            return Fields[0];
        }

        private string GetProp(FormProperty formProperty)
        {
            return GetProp(formProperty.ToString());
        }

        /// <summary>
        /// A missing property reads as an empty string. Callers such as the FormState getter treat
        /// that as unset.
        /// </summary>
        private string GetProp(string name)
        {
            if (_formProperties == null)
                _formProperties = new List<IFpProperty>();
            IFpProperty formProperty = _formProperties.SingleOrDefault(s => s.PropertyName == name);
            if (formProperty == null)
                return string.Empty;
            return formProperty.PropertyValue;
        }

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local first means a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Copies media, text, code and numeric values from one source field into one unlocked
        /// destination field, then records the input as cloned from the source form's id. Locked
        /// destinations are left unchanged. Any exception during the copy is caught and ignored,
        /// and values written before it remain. Each source subform that is not Locked or
        /// ReworkRequested is rebuilt as a new subform of the destination.
        /// </summary>
        private void CloneField(IFpForm sourceForm, IFpField sourceField, IFpField destField, bool useServerIds, decimal parentFormId)
        {
            if (!IsLocked)
            {
                if (!destField.IsLocked)
                {
                    try
                    {
                        // Clone all properties from source
                        destField.SetMedia(sourceField.MediaId, sourceField.MediaType, sourceField.MediaChecksum, sourceField.MediaKeyVersion);
                        destField.SetEmbeddedMedia(sourceField.MediaId, sourceField.MediaType, sourceField.MediaChecksum, sourceField.Media);
                        destField.SetTextValue(sourceField.TextValue);
                        destField.SetCodeValue(sourceField.CodeValue);
                        destField.SetNumericValue(sourceField.NumericValue);
                        // The validation result is not used, but the call refreshes the
                        // destination's validation state.
                        destField.Validate();
                        destField.InputMode = InputMode.Cloned;
                        destField.InputFrom = sourceForm.FormId.ToString("0000000000000000000000000000");

                        // Clone the subforms that are not locked or awaiting rework
                        foreach (IFpForm subForm in sourceField.SubForms)
                        {
                            if (subForm.FormState != FormState.Locked && subForm.FormState != FormState.ReworkRequested)
                            {
                                decimal newSubformId;
                                if (useServerIds)
                                {
                                    // Server-side clones take ids from FpIdServer, client-side
                                    // clones from FpIdClient.
                                    newSubformId = FpIdServer.GetDecimalId(0);
                                }
                                else
                                {
                                    newSubformId = FpIdClient.GetDecimalId();
                                }
                                // Created in Accepted state. From NotCompleted, SetFormState
                                // accepts this without locking, so the new subform can still be
                                // populated and titled below. It inherits this form's device and
                                // user properties, and parentFormId is this form's FormId as
                                // passed in by the caller.
                                var destSubForm = new FpForm(newSubformId, parentFormId, _dateTimeProvider, _cryptoCompProvider, subForm.FormDef, FormState.Accepted, GetProp(FormProperty.Device), GetProp(FormProperty.UserId), GetProp(FormProperty.User), GetProp(FormProperty.UserEmail), null);
                                // Populating from the source subform reruns the whole clone
                                // process one level down, including its own nested subforms.
                                destSubForm.AutoPopulate(subForm);
                                destSubForm.MakeTitle();
                                destField.SubForms.Add(destSubForm);
                                // This is a workaround for the provided resource subform feature, because only one such subform is allowed
                                foreach (IFpForm existingSubForm in destField.SubForms.Where(f => f.FormState == FormState.Accepted && f != destSubForm))
                                {
                                    // Every other Accepted subform on the destination field is
                                    // locked. Accepted to Locked is an allowed transition, so only
                                    // the newly cloned subform stays accepted.
                                    existingSubForm.ChangeState(FormState.Locked, "Overwritten by Cloned From SubForm", null);
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        DoNothing();
                    }
                }
            }
            else
                throw new InvalidOperationException("Form is locked");
        }

        /// <summary>
        /// Builds field instances in DisplayOrderId order. Ids start at startingFieldId and step by
        /// FIELD_ID_INTERVAL. An InlineSubForm field is replaced by its subform's own fields, built
        /// recursively, so nested inline subforms are expanded too. For example, starting at 10000
        /// with field A, an inline subform of two fields, then field B, the ids are A 10000, inline
        /// 20000 and 30000, and B 40000.
        /// </summary>
        private List<IFpField> MakeFields(IFpFormDef formDef, IFpConfig config, int startingFieldId)
        {
            var fields = new List<IFpField>();
            int currentFieldId = startingFieldId;
            if (!IsLocked)
            {
                if (formDef != null)
                {
                    if (formDef.FieldDefs != null)
                    {
                        foreach (IFpFieldDef fieldDef in formDef.FieldDefs.OrderBy(f => f.DisplayOrderId))
                        {
                            //Clone fields in Inline Subform (7AP-X9C)
                            if (fieldDef.DataDef.FieldTypeDef.FieldTypeDesc == "InlineSubForm")
                            {
                                // 1. Lookup the form Def referenced by the Inline Subform
                                IFpFormDef inlineFormDef = GetInlineSubFormDef(fieldDef, config);

                                // 2. Make the inline fields
                                List<IFpField> inlineFields = MakeInlineFields(inlineFormDef, fieldDef, config, currentFieldId);
                                CorrectInlineFieldDefIds(inlineFields, fieldDef); // Generates missing unique ids for the subform fields

                                // 3. Update the skip ids
                                var firstField = inlineFields.FirstOrDefault();
                                if (firstField != null)
                                {
                                    // Skip references among the outer fields built so far that
                                    // point at the inline placeholder's def id are redirected to
                                    // the first inline field's new def id.
                                    int oldFieldDefId = fieldDef.FieldDefId;
                                    int newFieldDefId = firstField.FieldDef.FieldDefId;
                                    UpdateSkipFieldReferences(fields, oldFieldDefId, newFieldDefId);
                                    // Title slots on the parent definition that referred to the
                                    // placeholder are updated to point at the inline fields.
                                    UpdateTitlesForInlineSubform(formDef, inlineFormDef, fieldDef.FieldDefId, firstField.FieldDef.FieldDefId);
                                }

                                // 4. Concat the inline fields to the end of our progressively built fields list and select the next field id value
                                fields.AddRange(inlineFields);
                                // The next outer field continues one interval after the last
                                // inline field, keeping the spacing that repeats rely on.
                                currentFieldId = fields.Last().FieldId + FIELD_ID_INTERVAL;
                            }
                            else
                            {
                                // Usual case
                                IFpField newField = MakeField(fieldDef, currentFieldId);
                                fields.Add(newField);
                                // Standard spacing leaves room for repeats between neighbouring
                                // fields.
                                currentFieldId += FIELD_ID_INTERVAL;
                            }
                        }
                    }
                }
            }
            else
                throw new InvalidOperationException("Form is locked");
            return fields;
        }

        private IFpFormDef GetInlineSubFormDef(IFpFieldDef fd, IFpConfig config)
        {
            if (config == null)
            {
                throw new InvalidOperationException("An Inline SubForm is specified but no config was provided");
            }
            // The inline subform's definition is found in the config by the FormDefId named in the
            // field's data definition. A missing definition throws.
            var subFormDef = config.FormDefs.Where(f => f.FormDefId == fd.DataDef.FormDefId).FirstOrDefault();
            if (subFormDef == null)
            {
                throw new InvalidOperationException("Specified Sub-FormDef not found for inline subform");
            }
            return subFormDef;
        }

        private List<IFpField> MakeInlineFields(IFpFormDef subFormDef, IFpFieldDef fd, IFpConfig config, int startingFieldId)
        {
            // The inline fields are made recursively with the same config and a starting id
            // continuing the parent's numbering.
            var inlineFields = MakeFields(subFormDef, config, startingFieldId);

            // Set the SectionIds of the MakeFields inline fields
            foreach (IFpField f in inlineFields)
            {
                // The inline fields join the placeholder's section, so section navigation and
                // binding treat them as part of the parent section.
                f.FieldDef.SectionId = fd.SectionId;
            }
            return inlineFields;
        }
        private IFpField MakeField(IFpFieldDef fieldDef, int fieldId)
        {
            // The concrete field class is chosen by exact, case-sensitive type text. Any unlisted
            // type, including a misspelt one, becomes a plain text field. InlineSubForm never
            // reaches this method from MakeFields because it is expanded first.
            switch (fieldDef.DataDef.FieldTypeDef.FieldTypeDesc)
            {
                case "Address":
                    return new FpFieldAddress(fieldId, fieldDef, this, _dateTimeProvider, _cryptoCompProvider);
                case "Date":
                    return new FpFieldDate(fieldId, fieldDef, this, _dateTimeProvider, _cryptoCompProvider);
                case "Fingerprint":
                    return new FpFieldFingerprint(fieldId, fieldDef, this, _dateTimeProvider, _cryptoCompProvider);
                case "Image":
                    return new FpFieldImage(fieldId, fieldDef, this, _dateTimeProvider, _cryptoCompProvider);
                case "ImageEmbedded":
                    return new FpFieldImageEmbedded(fieldId, fieldDef, this, _dateTimeProvider, _cryptoCompProvider);
                case "Audio":
                    return new FpFieldAudio(fieldId, fieldDef, this, _dateTimeProvider, _cryptoCompProvider);
                case "Label":
                    return new FpFieldLabel(fieldId, fieldDef, this, _dateTimeProvider, _cryptoCompProvider);
                case "List":
                    return new FpFieldList(fieldId, fieldDef, this, _dateTimeProvider, _cryptoCompProvider);
                case "RichList":
                    return new FpFieldRichList(fieldId, fieldDef, this, _dateTimeProvider, _cryptoCompProvider);
                case "FlagList":
                    return new FpFieldFlagList(fieldId, fieldDef, this, _dateTimeProvider, _cryptoCompProvider);
                case "Password":
                    return new FpFieldPassword(fieldId, fieldDef, this, _dateTimeProvider, _cryptoCompProvider);
                case "Signature":
                    return new FpFieldSignature(fieldId, fieldDef, this, _dateTimeProvider, _cryptoCompProvider);
                case "Smart":
                    return new FpFieldSmart(fieldId, fieldDef, this, _dateTimeProvider, _cryptoCompProvider);
                case "SmartFingerprint":
                    return new FpFieldSmartFingerprint(fieldId, fieldDef, this, _dateTimeProvider, _cryptoCompProvider);
                case "Text":
                    return new FpFieldText(fieldId, fieldDef, this, _dateTimeProvider, _cryptoCompProvider);
                case "TextVersioned":
                    return new FpFieldTextVersioned(fieldId, fieldDef, this, _dateTimeProvider, _cryptoCompProvider);
                case "TextReadonly":
                    return new FpFieldTextReadonly(fieldId, fieldDef, this, _dateTimeProvider, _cryptoCompProvider);
                case "Time":
                    return new FpFieldTime(fieldId, fieldDef, this, _dateTimeProvider, _cryptoCompProvider);
                case "YesNo":
                    return new FpFieldYesNo(fieldId, fieldDef, this, _dateTimeProvider, _cryptoCompProvider);
                case "Hyperlink":
                    return new FpFieldHyperlink(fieldId, fieldDef, this, _dateTimeProvider, _cryptoCompProvider);
                case "Location":
                    return new FpFieldLocation(fieldId, fieldDef, this, _dateTimeProvider, _cryptoCompProvider);
                case "SubForm":
                    return new FpFieldSubForm(fieldId, fieldDef, this, _dateTimeProvider, _cryptoCompProvider);
                default:
                    return new FpFieldText(fieldId, fieldDef, this, _dateTimeProvider, _cryptoCompProvider);
            }
        }

        /// <summary>
        /// Empty body. It gives CloneField's catch block a statement to call.
        /// </summary>
        private void DoNothing()
        {
        }
        
        /// <summary>
        /// Converts shortlist entries into list items tagged "ShortlistItem". The item id becomes
        /// the code, the title the short text and the details the full text. An entry without media
        /// uses the default icon. Nested flags are converted recursively without a default icon.
        /// </summary>
        private List<IFpListItem> ToIFpListItems(List<IFpShortlistItem> fpShortlistItems, string defaultIcon = null)
        {
            List<IFpListItem> ret = new List<IFpListItem>();

            foreach (var shrtlistItem in fpShortlistItems)
            {
                var media = shrtlistItem.Media;
                if (string.IsNullOrEmpty(shrtlistItem.Media))
                {
                    media = defaultIcon;
                }

                FpListItem item = new FpListItem()
                {
                    DefName = "ShortlistItem",
                    PresetCode = shrtlistItem.ItemId,
                    PresetShortText = shrtlistItem.Title,
                    PresetText = shrtlistItem.Details,
                    PresetThumbnailBase64 = media,
                    PresetColourHex = shrtlistItem.ColourHex,
                    Flags = shrtlistItem.Flags == null ? null : ToIFpListItems(shrtlistItem.Flags, null)
                };
                ret.Add(item);
            }
            return ret;
        }

        /// <summary>
        /// Makes inline def ids unique by prefixing them with the placeholder's def id. Ids under
        /// 1000 are shifted by three digits and ids under 1000000 by six. With parent 120, id 5
        /// becomes 120005 and id 4500 becomes 120004500. Ids of 1000000 or more throw.
        /// </summary>
        private int GenerateUniqueInlineFieldDefId(int currentId, int parentId)
        {
            if (currentId < 1000)
            {
                return parentId * 1000 + currentId;
            }
            else if (currentId < 1000000)
            {
                return parentId * 1000000 + currentId;
            }
            else
            {
                throw new InvalidOperationException(string.Format("Unable to generate new inline suform FieldDefId - id too large {0}", currentId));
            }
        }

        /// <summary>
        /// Gives every inline field a def id derived from the placeholder's id, so ids stay unique
        /// alongside the parent form's own ids. Skip references among the inline fields are then
        /// moved from each old id to its new one.
        /// </summary>
        private void CorrectInlineFieldDefIds(IEnumerable<IFpField> inlineFields, IFpFieldDef parentFieldDef)
        {
            // Fields have skip field mechanism based on field defs, and the inline fields def ids must be changed
            //      However dropping the inline inline subform field defs into the middle of the parent fields def nodes screws up the structure as some exist
            //          in between the def ids already in use
            // As 'all' def ids must be unique in the inline subform - we correct the def ids of all the inline subform fields, and we use a calculated number for each which
            //  is unique across all fields (skips refer to these def ids to function correctly)
            foreach (IFpField inlineField in inlineFields)
            {
                int oldId = inlineField.FieldDef.FieldDefId;
                int newId = GenerateUniqueInlineFieldDefId(oldId, parentFieldDef.FieldDefId);
                inlineField.FieldDef.FieldDefId = newId;

                // Updates the references in all inline fields each time, so skips inside the
                // subform still point at the renamed targets.
                UpdateSkipFieldReferences(inlineFields, oldId, newId);
            }
        }

        private void UpdateSkipFieldReferences(IEnumerable<IFpField> fields, int oldFieldDefId, int newFieldDefId)
        {
            // Both kinds of skip target are rewritten, and only where they equal the old id.
            foreach (var f in fields.Where(f => f.FieldDef.NextNoOrEmptyId == oldFieldDefId))
            {
                f.FieldDef.NextNoOrEmptyId = newFieldDefId;
            }
            foreach (var f in fields.Where(f => f.FieldDef.NextYesOrPopId == oldFieldDefId))
            {
                f.FieldDef.NextYesOrPopId = newFieldDefId;
            }
        }

        /// <summary>
        /// If the placeholder field was one of the parent's title fields, that slot and the
        /// following ones take the subform's own title fields with their regenerated ids, in order.
        /// If the subform has no title fields, the slot takes the first inline field. For example,
        /// a placeholder in slot 2 with subform titles 7 and 9 under parent 120 fills slot 2 with
        /// 120007 and slot 3 with 120009.
        /// </summary>
        private void UpdateTitlesForInlineSubform(IFpFormDef parentFormDef, IFpFormDef inlineSubFormDef, int parentFieldDefId, int firstChildFieldDefId)
        {
            int titleIndex = FindTitleIndex(parentFormDef, parentFieldDefId);

            if (titleIndex > 0)
            {
                // When the target subform has title fields, then we recalculate the unique ids that relate to the generated ids on the child fields here
                // we enumerate the titles in the parent form and update the values accordingly
                if (inlineSubFormDef.GetTitle(1) > 0 || inlineSubFormDef.GetTitle(2) > 0 || inlineSubFormDef.GetTitle(3) > 0 || inlineSubFormDef.GetTitle(4) > 0)
                {
                    for (int i = 1; i <= 4; i++)
                    {
                        if (inlineSubFormDef.GetTitle(i) > 0)
                        {
                            int oldId = inlineSubFormDef.GetTitle(i);
                            // Uses the same id scheme as CorrectInlineFieldDefIds, so the title
                            // ids match the regenerated field ids.
                            int newId = GenerateUniqueInlineFieldDefId(oldId, parentFieldDefId);
                            parentFormDef.SetTitle(titleIndex, newId);
                            titleIndex++;
                        }
                    }
                }
                else
                {
                    // Otherwise we default grab the first child field def in the subform
                    parentFormDef.SetTitle(titleIndex, firstChildFieldDefId);
                }
            }
        }

        /// <summary>
        /// Returns the 1-based title slot holding the field def id, checking slots 1 to 4 in order.
        /// It returns -1 when none match, which UpdateTitlesForInlineSubform treats as not a title
        /// field.
        /// </summary>
        private int FindTitleIndex(IFpFormDef formDef, int fieldDefId)
        {
            if (formDef.TitleFieldDefId1 == fieldDefId)
            {
                return 1;
            }
            else if (formDef.TitleFieldDefId2 == fieldDefId)
            {
                return 2;
            }
            else if (formDef.TitleFieldDefId3 == fieldDefId)
            {
                return 3;
            }
            else if (formDef.TitleFieldDefId4 == fieldDefId)
            {
                return 4;
            }
            else
            {
                return -1;
            }
        }
    }
}
