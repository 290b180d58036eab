/*
 * A form definition: fields, supported platforms, sync and form type, three title field ids,
 * canvas width, access level, names and descriptions with length limits, protective marking,
 * category and icon.
 */
using System.Collections.Generic;

namespace Priveno.Net.Fp
{
    public interface IFpExportFormDef
    {
        List<IFpExportFieldDef> ExportFieldDefs { get; }
        /// <summary>
        /// SupportedPlatforms is a flags value, so Phone together with Tablet gives 3 and All is 7.
        /// </summary>
        PlatformsSupported SupportedPlatforms { get; set; }
        SyncType SyncType { get; set; }
        FormType FormType { get;set; }
        decimal FormDefId { get; set; }
        int TitleFieldDefId1 { get; set; }
        int TitleFieldDefId2 { get; set; }
        int TitleFieldDefId3 { get; set; }
        int RetentionPeriodDays { get; set; }
        /// <summary>
        /// CanvasWidthPx has a setter while its Max and Min bounds are getter-only, the same
        /// pattern as the string length limits.
        /// </summary>
        int CanvasWidthPx { get; set; }
        int CanvasWidthPxMax {get;}
        int CanvasWidthPxMin { get; }
        int AccessLevel { get; set; }
        string FormName { get; set; }
        int FormNameMaxLength { get; }
        string FormDescription { get; set; }
        int FormDescriptionMaxLength { get; }
        string SearchName { get; set; }
        int SearchNameMaxLength { get; }
        string AltFormName { get; set; }
        int AltFormNameMaxLength { get; }
        string FormInits { get; set; }
        int FormInitsMaxLength { get; }
        string DefaultTitle { get; set; }
        int DefaultTitleMaxLength { get; }
        string ProtectiveMarking { get; set; }
        int ProtectiveMarkingMaxLength { get; }
        string EpadType { get; set; }
        int EpadTypeMaxLength { get; }
        int FormCategoryId { get; set; }
        string IconBase64 { get; set; }
    }
}
