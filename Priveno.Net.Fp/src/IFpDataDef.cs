namespace Priveno.Net.Fp
{
    using System.Collections.Generic;

    /// <summary>
    /// Defines a reusable data field: its type, defaults, validation and presets, shared by the
    /// field definitions that refer to it.
    /// </summary>
    public interface IFpDataDef
    {
        IFpFieldTypeDef FieldTypeDef { get; set; }

        /// <summary>
        ///  Is a list of <see cref="FpSetting"/>s that define the behaviour for a Data field.
        ///  These specific Data field settings are unpacked as properties of the <see cref="DataDef"/> on (de)serialisation.
        /// </summary>
        List<IFpSetting> DatatypeSpecificSettings { get; set; }

        /// <summary>
        /// Applies to all Data fields, but users may set their own alternative as a user property
        /// </summary>
        string DefName { get; set; }

        /// <summary>
        /// Is a name specific to a business application, which needs to be exposed to users
        /// </summary>
        string AltDefName { get; set; }

        /// <summary>
        /// Is either unique Import field name or Bridge field name
        /// </summary>
        string ImportFieldName { get; set; }

        /// <summary>
        /// Upper bound on the value length, counted as the field type defines it (characters, or
        /// file size in MB for media).
        /// </summary>
        int MaxLength { get; set; }

        string DefaultPrompt { get; set; }

        string DefaultSubPrompt { get; set; }

        string DefaultTextValue { get; set; }

        string DefaultCode { get; set; }

        double DefaultValue { get; set; }

        KeyboardMode KeyboardMode { get; set; }

        TextStyle DefaultStyle { get; set; }

        /// <summary>
        /// Pattern a value is checked against; ValidateMsg is the text shown when the check fails.
        /// </summary>
        string RegEx { get; set; }

        string ValidateMsg { get; set; }

        string HelpText { get; set; }

        bool IsUserProperty { get; set; }

        List<IFpListItem> PresetDefs { get; set; }

        decimal FormDefId { get; set; }

        /// <summary>
        /// Null when the data field is not a smart field.
        /// </summary>
        SmartFieldSource? SmartFieldSource { get; set; }

        /// <summary>
        /// Adds one preset to PresetDefs.
        /// </summary>
        void AddPreset(IFpListItem preset);

        /// <summary>
        /// Looks up a setting by name in DatatypeSpecificSettings.
        /// </summary>
        IFpSetting GetDatatypeSpecificSetting(string settingName);

        /// <summary>
        /// Call after deserializing so the type-specific settings are unpacked into this
        /// definition's properties.
        /// </summary>
        void PostDeserialize();
    }
}
