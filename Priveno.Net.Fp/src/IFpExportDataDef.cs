/*
 * A reusable field data definition: field type, type-specific settings, defaults, a validation
 * regex with its message, help text and preset list items.
 */
using System.Collections.Generic;

namespace Priveno.Net.Fp
{
    public interface IFpExportDataDef
    {

        #region Components
        IFpExportFieldTypeDef ExportFieldTypeDef { get; }
        List<IFpSetting> DatatypeSpecificSettings { get; }
        #endregion
        #region Properties
        string DefName { get; set; }
        string AltDefName { get; set; }
        string ImportFieldName { get; set; }
        int MaxLength { get; set; }
        string DefaultPrompt { get; set; }
        string DefaultTextValue { get; set; }
        string DefaultCode { get; set; }
        /// <summary>
        /// DefaultValue is the numeric default, kept apart from DefaultTextValue and DefaultCode,
        /// as NumericValue, TextValue and CodeValue are on IFpExportField.
        /// </summary>
        double DefaultValue { get; set; }
        string RegEx { get; set; }
        string ValidateMsg { get; set; }
        string HelpText { get; set; }
        bool IsUserProperty { get; set; }
        List<IFpExportListItem> ExportPresetDefs { get; }
        decimal FormDefId { get; set; }
        #endregion
    }
}
