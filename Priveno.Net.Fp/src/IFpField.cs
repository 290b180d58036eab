namespace Priveno.Net.Fp
{
    using System.Collections.Generic;

    /// <summary>
    /// A filled-in value of a form, holding the value, any media, the checksum and the lock and
    /// signing state.
    /// </summary>
    public interface IFpField
    {
        IFpFieldDef FieldDef { get; set; }

        // for parent assignment and operations like obtaining form state (for formDef element).
        IFpForm ParentForm { get; }

        /// <summary>
        /// Time of the last edit, set from the provider passed to PostDeserialize.
        /// </summary>
        IFpDateTime FieldEditTimestamp { get; set; }

        InputMode InputMode { get; set; }

        List<IFpForm> SubForms { get; set; }

        // Common between Text, Search and Attachment (Media only) field types.
        // Must be appended to formDefId to yield a unique field id that can be used as a sql primary key.
        int FieldId { get; set; }

        /// <summary>
        /// This field has no database equivalent. It's used to track the repeating index when saving skipped fields.
        /// </summary>
        int RepeatingIndex { get; set; }

        /// <summary>
        /// Id of the field a skip was made from, used together with RepeatingIndex when saving
        /// skipped fields.
        /// </summary>
        int SkippedFrom { get; set; }

        int MediaKeyVersion { get; set; }

        int AlgorithmVersion { get; set; }

        /// <summary>
        /// May be overridden with decimal 'X' for Search fields
        /// </summary>
        decimal MediaId { get; set; }

        /// <summary>
        /// Filename unique to the device for recovered devices that don't have the complete form record.
        /// <para>May be truncated pathname.</para>
        /// <para>Only provided on request.</para>
        /// </summary>
        string Media { get; set; }

        /// <summary>
        /// Always decimal '0' for non-Search fields.
        /// </summary>
        decimal SearchId { get; set; }

        string SearchIdString { get; set; }

        double NumericValue { get; set; }

        string TextValue { get; set; }

        /// <summary>
        /// Read-only view of TextValue prepared for display.
        /// </summary>
        string TextValueFormatted { get; }

        string CodeValue { get; set; }

        string MediaType { get; set; }

        /// <summary>
        /// Also provided on request.
        /// </summary>
        string MediaChecksum { get; set; }

        string ValidateFailReason { get; set; }

        string InputFrom { get; set; }

        List<IFpListItem> PresetDefs { get; set; }

        /// <summary>
        /// Read-only; combines the field's own presets with any dynamic ones.
        /// </summary>
        List<IFpListItem> PresetDefsCombined { get; }

        string FieldChecksum { get; set; }

        string SigningKeySha256 { get; set; }

        bool IsDirty { get; set; }

        /// <summary>
        /// Read-only; the result of the last call to Validate.
        /// </summary>
        bool IsValidated { get; }

        bool IsLocked { get; }

        bool IsNoOrEmpty { get; }

        bool IsYesOrPop { get; }

        IFpListItem SelectedPreset { get; }

        bool IsPopulated { get; }

        /// <summary>
        /// Returns false when the value could not be reset, for example because the field is
        /// locked.
        /// </summary>
        bool ResetToDefault();

        bool Validate();

        /// <summary>
        /// Returns false when the field is not locked, so callers must check the result.
        /// </summary>
        bool Lock(FormState formState);

        /// <summary>
        /// Locks the field without any state check.
        /// </summary>
        void ForceLock();

        /// <summary>
        /// Pass true to store the result in FieldChecksum as well as returning it.
        /// </summary>
        string GetFieldChecksum(bool updateFieldChecksumProperty);

        string GetSigningKey();

        bool CanSign();

        /// <summary>
        /// Returns this field with its bound parent and child fields, which are locked together
        /// when signing.
        /// </summary>
        List<IFpField> GetBoundFields();

        bool LockBoundFields();

        void SetTextValue(string textValue);

        void SetCodeValue(string codeValue);

        void SetNumericValue(double numericValue);

        /// <summary>
        /// For media held by reference; SetEmbeddedMedia carries the content itself as Base64.
        /// </summary>
        void SetMedia(decimal mediaId, string mediaType, string mediaChecksum, int mediaKeyVersion);

        void SetEmbeddedMedia(decimal mediaId, string mediaType, string mediaChecksum, string mediaBase64);

        void Calc();

        void FillWithTestData();

        /// <summary>
        /// Dynamic presets sit beside PresetDefs and are dropped by ClearDynamicPresetDefs.
        /// </summary>
        void AddDynamicPresetDef(IFpListItem listItem);

        void ClearDynamicPresetDefs();

        /// <summary>
        /// Must run after deserializing to restore ParentForm and the services, which are not
        /// serialized.
        /// </summary>
        void PostDeserialize(IFpForm parentForm, IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoCompProvider);
    }
}
