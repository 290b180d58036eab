/*
 * Declares the serializable definition of one field on a form. It holds the field's data def,
 * prompts, section and workflow position, branching targets, repetition settings, flags and UI
 * layout. Members marked DataMember are serialized. The read-only MaxLength, Max and Min members
 * are not marked, and sit beside the settable values they are named after. NextYesOrPopId and
 * NextNoOrEmptyId choose the next field by answer, while FormIfYesOrPop and FormIfNoOrEmpty name a
 * form def to expand.
 */
namespace Priveno.Net.Fp
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    public interface IFpFieldDef
    {
        /// <summary>
        /// Export connector assignments also exist at form level on IFpFormDef.
        /// </summary>
        [DataMember]
        List<IFpExportConnectorAssignment> ConnectorAssignmentExports { get; set; }

        [DataMember]
        IFpDataDef DataDef { get; set; }

        [DataMember]
        string AltFieldName { get; set; }

        int AltFieldNameMaxLength { get; }

        [DataMember]
        string SmartFieldName { get; set; }

        int SmartFieldNameMaxLength { get; }

        [DataMember]
        int FieldDefId { get; set; }

        [DataMember]
        decimal FormDefId { get; set; }

        [DataMember]
        int SectionId { get; set; }

        [DataMember]
        int WorkflowStage { get; set; }

        [DataMember]
        int DisplayOrderId { get; set; }

        [DataMember]
        string Prompt { get; set; }

        [DataMember]
        string SubPrompt { get; set; }

        int PromptMaxLength { get; }

        /// <summary>
        /// Field ids to move to after a yes/populated answer or a no/empty answer respectively.
        /// </summary>
        [DataMember]
        int NextYesOrPopId { get; set; }

        [DataMember]
        int NextNoOrEmptyId { get; set; }

        /// <summary>
        /// Form Def id for real-time expansion on Yes/Pop response
        /// </summary>
        [DataMember]
        decimal FormIfYesOrPop { get; set; }

        /// <summary>
        /// Form Def id for real-time expansion on No/Empty response
        /// </summary>
        [DataMember]
        decimal FormIfNoOrEmpty { get; set; }

        /// <summary>
        /// IFpForm.CanAddRepeatingField and CanAddRepeatingLockField decide whether another repeat
        /// may be inserted; these values are the repeat settings held on the definition.
        /// </summary>
        [DataMember]
        int RepeatingMax { get; set; }

        [DataMember]
        int RepeatingMin { get; set; }

        [DataMember]
        bool RepeatingLock { get; set; }

        [DataMember]
        bool IsClonableFrom { get; set; }

        [DataMember]
        bool IsClonableTo { get; set; }

        [DataMember]
        bool IsMandatory { get; set; }

        [DataMember]
        bool IsReadOnly { get; set; }

        [DataMember]
        bool IsInSummary { get; set; }

        [DataMember]
        VisibleMode Visibility { get; set; }

        [DataMember]
        CloneMode CloneMode { get; set; }

        [DataMember]
        int UiControlTop { get; set; }

        [DataMember]
        int UiControlLeft { get; set; }

        [DataMember]
        int UiControlWidth { get; set; }

        int UiControlWidthMax { get; }

        int UiControlWidthMin { get; }

        [DataMember]
        int UiControlHeight { get; set; }

        int UiControlHeightMax { get; }

        int UiControlHeightMin { get; }

        [DataMember]
        int UiControlPromptWidth { get; set; }

        [DataMember]
        string UiControlPromptFont { get; set; }

        int UiControlPromptFontMaxLength { get; }

        [DataMember]
        PromptAlign UiControlPromptAlign { get; set; }

        [DataMember]
        PromptPosition UiControlPromptPosition { get; set; }

        [DataMember]
        string UiControlTextFont { get; set; }

        int UiControlTextFontMaxLength { get; }

        /// <summary>
        /// CompareTo takes object, as in the non-generic IComparable shape, so any object may be
        /// passed in.
        /// </summary>
        int CompareTo(object obj);
    }
}
