/*
 * One field of a form as an export sees it: text, formatted text, numeric and code values, media
 * details with checksum, signing data and any subforms.
 */
using System;
using System.Collections.Generic;

namespace Priveno.Net.Fp
{
    public interface IFpExportField
    {
        int FieldId { get; set; }
        DateTime FieldTimestamp { get; }
        string DefTypeDesc { get; }
        string DefName { get; }
        string Prompt { get; }
        string AltFieldName { get; }
        int RepeatingIndex { get; set; }
        string TextValue { get; }
        string TextValueFormatted { get; }
        double NumericValue { get; }
        string CodeValue { get; }
        /// <summary>
        /// Subforms belong to the field that holds them, so exporting nested data means walking
        /// each field's ExportableSubForms.
        /// </summary>
        List<IFpExportForm> ExportableSubForms { get; }
        decimal MediaId { get; }
        string Media { get; }
        decimal SearchId { get; set; }
        string MediaType { get; }
        string MediaChecksum { get; }
        string FieldChecksum { get; set; }
        string SigningKeySha256 { get; set; }
        string ValidateFailReason { get; }
        string InputFrom { get; }
        string GetSigningKey();
    }
}
