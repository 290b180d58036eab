/*
 * A field type: description, default size in pixels and default maximum length, each paired with
 * getter-only bounds, plus preset and media support flags and custom setting templates.
 */
using System.Collections.Generic;

namespace Priveno.Net.Fp
{
    public interface IFpExportFieldTypeDef
    {
        #region Properties
        string FieldTypeDesc { get; set; }
        int FieldTypeDescMaxLength { get; }
        int DefaultWidthPx { get; set; }
        int DefaultWidthPxMax { get; }
        int DefaultWidthPxMin { get; }
        int DefaultHeightPx { get; set; }
        int DefaultHeightPxMax { get; }
        int DefaultHeightPxMin { get; }
        int DefaultMaxLength { get; set; }
        /// <summary>
        /// MaxLengthMin has a setter, unlike the other bounds, which are getter-only.
        /// </summary>
        int MaxLengthMin { get; set; }
        int DefaultMaxLengthMax { get; }
        bool IsPresetSupported { get; set; }
        bool IsMediaType { get; set; }
        #endregion
        #region Components
        List<IFpSettingTemplate> CustomSettingsTemplates { get; }
        #endregion
        int CompareTo(object obj);
    }
}
