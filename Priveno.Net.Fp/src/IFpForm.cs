namespace Priveno.Net.Fp
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A form being filled: its fields, navigation, repeating fields, signing and locking, state
    /// changes and auto-population.
    /// </summary>
    public interface IFpForm
    {
        /// <summary>
        /// Raised when field skips change, so a view can refresh the fields it shows.
        /// </summary>
        event EventHandler FieldSkipsChanged;

        // Having a form def is optional, for example when form is received by bridging.
        IFpFormDef FormDef { get; set; }

        // List of all user properties stored for a form in the container file, modified for current configuration of app.
        // An empty instance of this list is included when a form is created. Properties may be added to the list as needed.
        // Order agnostic
        List<IFpProperty> FormProperties { get; set; }

        /// <summary>
        /// Full field list, including fields outside the current section.
        /// </summary>
        List<IFpField> Fields { get; set; }

        /// <summary>
        /// Id of the field CurrentField wraps; changed through GoToField.
        /// </summary>
        int CurrentFieldId { get; }

        /// <summary>
        /// Locked forms cannot be edited further.
        /// </summary>
        bool IsLocked { get; set; }

        // Form was created remotely from back office tool etc instead of field crew using a pad or phone
        bool IsCreatedRemotely { get; set; }

        /// <summary>
        /// The stage of the workflow in which the <see cref="FormDef"/> has been collected or received.
        /// </summary>
        int WorkflowStage { get; set; }

        // Uses current section id in the form object to filter the field list
        List<IFpField> FilteredFields { get; }

        /// <summary>
        /// Fields that can take part when cloning values from another form.
        /// </summary>
        List<IFpField> CloneableFields { get; }

        // Wrapper around the current field object that exposes all of the bound parent and child fields and provides workflow, mandatory and validation comparisons
        IFpField CurrentField { get; }

        /// <summary>
        /// Read-only; changed only through ChangeState.
        /// </summary>
        FormState FormState { get; }

        decimal FormId { get; }

        // Retrieved from the form properties list.
        string Title { get; }

        IFpDateTime CreateDateTimeLocal { get; }

        bool IsDirty { get; set; }

        /// <summary>
        /// Read-only; check before saving.
        /// </summary>
        bool CanSave { get; }

        /// <summary>
        /// Number of fields taking part in validation.
        /// </summary>
        int ValidationFieldCount { get; }

        string FormDescription { get; set; }

        bool HasFlags { get; }

        /// <summary>
        /// Each flagged field paired with its values; HasFlags says whether there are any.
        /// </summary>
        List<FpFieldFlagList> FlagFieldsWithValues { get; }

        List<IFpListItem> Flags { get; }

        /// <summary>
        /// Must run after deserializing so fields get their parent form and services back.
        /// </summary>
        void PostDeserialize(IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoCompProvider);

        // Resets state to default and form is being printed with all fields not yet actioned, for use in print all mode (non-selective) on location list, also line inspection quick form.
        void PrintItemReset();

        // Imports a key/value pair into any field with a matching named FpFieldDefProperty, merge mode.
        void AutoPopulate(List<IFpListItem> source);

        // Imports FormProperties into the form, merge mode.
        void AutoPopulate(List<IFpProperty> source);

        // Imports the fields of a task sent through the API, matched by name.
        void AutoPopulate(List<ApiField> source);

        // Imports smart data items into any smart fields in the form.
        // The source field is not enriched by the smart data it offers, however it does appear in the list of smart fields to be populated.
        void AutoPopulate(IEnumerable<FpSmartDataItem> source, IFpField sourceField);

        // Clones another FormObject within the app context, merge mode.
        CloneResponse AutoPopulate(IFpForm source);

        // Imports a saved search results set into any other field that has a 'Preset' selection list, also imports any surrounding question text / values that have the same 'Field Property' name, / merge mode.
        void AutoPopulate(IFpResultSet resultSet, int sectionId);

        // Imports a search result into a combined search/surrounding question field, and imports any other form settings from the search result, merge mode.
        void AutoPopulate(IFpSearchResponse searchResponse, int sectionId, int mediaKeyVersion);

        // Clones another FormObject within the app context based on the section Ids supplied.
        CloneResponse AutoPopulate(IFpForm source, int sectionId);

        /// <summary>
        /// With continueIfInsufficentSpace false, cloning stops when the destination section has
        /// too few fields for the source.
        /// </summary>
        CloneResponse AutoPopulate(IFpForm source, int destSectionId, int sourceSectionId, bool continueIfInsufficentSpace);

        /// <summary>
        /// Server-side variant of cloning into a section.
        /// </summary>
        void AutoPopulateOnServer(IFpForm source, int sectionId);

        DtoSearchRequest ToSearchRequest();

        DtoRetrieveRequest ToRetrieveRequest();

        string ToString();

        string ToString(int indentLevel);

        /// <summary>
        /// Pass true to get the JSON in compressed form.
        /// </summary>
        string ToJson(bool compress);

        // For object persistence when a skip is made.
        void ApplyFieldSkips();

        // Calculates any expression in each field's calculation field property
        void Calc();

        /// <summary>
        /// Builds Title from the title field defs; returns false when no title could be made.
        /// </summary>
        bool MakeTitle();

        // Easy way to exercise each field type with something simple.
        void FillWithTestData();

        /// <summary>
        /// Locks the form without any state check.
        /// </summary>
        void ForceLock();

        /// <summary>
        /// Returns false when the move to targetState is not allowed; reason holds the text chosen
        /// from the reject or abandon lists.
        /// </summary>
        bool ChangeState(FormState targetState, string reason, IFpDateTime migUtcDateTime);

        [Obsolete("Deprecated, please use overload which includes accuracyMetres to supply accuracy in metres.")]
        bool ChangeState(FormState targetState, string reason, double latitude, double longitude, IFpDateTime migUtcDateTime);

        /// <summary>
        /// Also records where the change happened, with accuracy in metres.
        /// </summary>
        bool ChangeState(FormState targetState, string reason, double latitude, double longitude, double accuracyMetres, IFpDateTime migUtcDateTime);

        /// <summary>
        /// Validates every field; false if any one fails.
        /// </summary>
        bool ValidateFields();

        /// <summary>
        /// Returns a string describing the outcome of verifying the form.
        /// </summary>
        string Verify();

        /// <summary>
        /// Checks the RepeatingMax limit before AddRepeatingField is called; the Lock variant
        /// checks repeating fields that use RepeatingLock.
        /// </summary>
        bool CanAddRepeatingField(IFpField currentField);

        bool CanAddRepeatingLockField(IFpField currentField);

        // Checks whether the currentField is sign able.
        bool CanSign(IFpField currentField);

        // Returns the parent and child 'bound' fields and the specified current Field.
        // Locking a signature field will cause all the bound fields to be locked.
        List<IFpField> GetBoundFields(IFpField currentField);

        // Locks the current field and its bound parents or children, adding the signature.
        // Use in conjunction with CanSign to check first.
        bool LockBoundFields(IFpField currentField);

        string GetSigningKey(IFpField currentField);

        string PreviewText();

        string GetFormProperty(FormProperty formProperty);

        /// <summary>
        /// Checksum over the whole form, drawn from its fields.
        /// </summary>
        string GetFormChecksum();

        int CountOfFieldsInSection(int sectionId);

        // Returns the list of forms defs that are available to expand the calling field.
        decimal[] GetConditionalFormDefIds();

        // Inserts a new field below the calling field as part of a 'repeating' field, and returns the new field.
        IFpField AddRepeatingField(IFpField currentField);

        // Removes a field that is part of a 'repeating' field.
        void RemoveRepeatingField(IFpField field);

        // from CurrentField, move one forward, backwards, or to a defined fieldId.
        IFpField GoToField(MoveType moveType, int jumpToFieldId = 0);

        /// <summary>
        /// Steps to the next item while printing; PrintItemReset starts the sequence over.
        /// </summary>
        IFpPrintItem PrintItemNext();

        /// <summary>
        /// Sets the creation time from a UTC value.
        /// </summary>
        void SetCreateDateTime(IFpDateTime migUtcDateTime);
    }
}
