namespace Priveno.Net.Fp
{
    using System.Collections.Generic;

    /// <summary>
    /// A field type: its designer defaults with their limits, and which features it supports.
    /// </summary>
    public interface IFpFieldTypeDef
    {
        string FieldTypeDesc { get; set; }

        int FieldTypeDescMaxLength { get; }

        // Default width in pixels when this field displayed on the designer surface.
        int DefaultWidthPx { get; set; }

        // Max width in pixels.
        int DefaultWidthPxMax { get; }

        // Min width in pixels.
        int DefaultWidthPxMin { get; }

        // Default height in pixels when this field displayed on the designer surface.
        int DefaultHeightPx { get; set; }

        // Max height in pixels.
        int DefaultHeightPxMax { get; }

        // Min heigth in pixels.
        int DefaultHeightPxMin { get; }

        int DefaultMaxLength { get; set; }

        /// <summary>
        /// Lower bound for a MaxLength value defined with this type.
        /// </summary>
        int MaxLengthMin { get; set; }

        // Max 'length' allowed when defining this field on the designer surface.
        // Number of characters represented, or file size in MB.
        int DefaultMaxLengthMax { get; }

        /// <summary>
        /// When false, presets are not offered for fields of this type.
        /// </summary>
        bool IsPresetSupported { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether uses asset URIs to identify content on the device.
        /// </summary>
        bool IsMediaType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether has content converted to text and placed in the container instead of URI of asset.
        /// </summary>
        bool IsMediaEmbeddedType { get; set; }

        /// <summary>
        /// Gets the list of <see cref="FpSettingTemplate"/>s that define the format for <see cref="FpSetting"/>s specific to this type.
        /// </summary>
        List<IFpSettingTemplate> CustomSettingsTemplates { get; }

        // Controls locking for read-only Field Type viz. FpDateTime Signature etc.
        bool IsAlwaysReadOnly { get; set; }

        /// <summary>
        /// Orders field types when they are sorted.
        /// </summary>
        int CompareTo(object obj);
    }
}
