/*
 * Declares the serializable definition of a form. It holds sections, field defs, print defs, role
 * allocations and export and search connector assignments. It also carries platform, sync and form
 * type, ids, retention, access level, names and icon. Each string property has a read-only
 * MaxLength partner, and CanvasWidthPx has Max and Min partners; none of these are marked
 * DataMember. Title fields are referenced by field def id through four numbered properties and the
 * SetTitle and GetTitle pair.
 */
namespace Priveno.Net.Fp
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    public interface IFpFormDef
    {
        [DataMember]
        List<IFpSectionDef> Sections { get; set; }

        [DataMember]
        List<IFpFieldDef> FieldDefs { get; set; }

        [DataMember]
        List<IFpPrintDef> PrintDefs { get; set; }

        [DataMember]
        List<IFpRoleAllocation> RoleAllocations { get; set; }

        [DataMember]
        List<IFpExportConnectorAssignment> ConnectorAssignmentExports { get; set; }

        [DataMember]
        List<IFpSearchConnectorAssignment> ConnectorAssignmentSearches { get; set; }

        [DataMember]
        PlatformsSupported SupportedPlatforms { get; set; }

        [DataMember]
        SyncType SyncType { get; set; }

        [DataMember]
        FormType FormType { get; set; }

        [DataMember]
        decimal FormDefId { get; set; }

        [DataMember]
        decimal MustCloneFromId { get; set; }

        // The 4 title field def ids used to set the form titles.
        [DataMember]
        int TitleFieldDefId1 { get; set; }

        [DataMember]
        int TitleFieldDefId2 { get; set; }

        [DataMember]
        int TitleFieldDefId3 { get; set; }

        [DataMember]
        int TitleFieldDefId4 { get; set; }

        [DataMember]
        int RetentionPeriodDays { get; set; }

        [DataMember]
        int CanvasWidthPx { get; set; }

        int CanvasWidthPxMax { get; }

        int CanvasWidthPxMin { get; }

        [DataMember]
        int AccessLevel { get; set; }

        /// <summary>
        /// FormName, SearchName and AltFormName are separate names, each with its own length limit.
        /// </summary>
        [DataMember]
        string FormName { get; set; }

        int FormNameMaxLength { get; }

        [DataMember]
        string FormDescription { get; set; }

        int FormDescriptionMaxLength { get; }

        [DataMember]
        string SearchName { get; set; }

        int SearchNameMaxLength { get; }

        [DataMember]
        string AltFormName { get; set; }

        int AltFormNameMaxLength { get; }

        [DataMember]
        string FormInits { get; set; }

        int FormInitsMaxLength { get; }

        [DataMember]
        string DefaultTitle { get; set; }

        int DefaultTitleMaxLength { get; }

        [DataMember]
        string ProtectiveMarking { get; set; }

        int ProtectiveMarkingMaxLength { get; }

        [DataMember]
        string EpadType { get; set; }

        int EpadTypeMaxLength { get; }

        // Menu group, the page in which this form is organised in menu options on the app's start screen.
        [DataMember]
        int FormCategoryId { get; set; }

        /// <summary>
        /// Gets or sets custom form icon (logo) as BASE64 string.
        /// </summary>
        [DataMember]
        string IconBase64 { get; set; }

        /// <summary>
        /// CompareTo takes object, as in the non-generic IComparable shape.
        /// </summary>
        int CompareTo(object obj);

        /// <summary>
        /// The index picks one of the four TitleFieldDefId slots to write or read.
        /// </summary>
        void SetTitle(int index, int fieldDefId);

        int GetTitle(int index);
    }
}
