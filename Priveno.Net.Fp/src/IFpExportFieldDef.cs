/*
 * A field placed on a form definition: section, workflow stage, order, prompt, repeat limits,
 * flags and the data definition it uses.
 */
namespace Priveno.Net.Fp
{
    public interface IFpExportFieldDef
    {
        #region OtherItems
        IFpExportDataDef ExportDataDef { get; }
        #endregion

        #region Properties
        string AltFieldName { get; set; }
        int AltFieldNameMaxLength { get; }
        /// <summary>
        /// FieldDefId is an int, while form ids are decimal throughout these interfaces.
        /// </summary>
        int FieldDefId { get; set; }
        decimal FormDefId { get; set; }
        int SectionId { get; set; }
        int WorkflowStage { get; set; }
        int DisplayOrderId { get; set; }
        string Prompt { get; set; }
        int PromptMaxLength { get; }
        int NextYesOrPopId { get; set; }
        int NextNoOrEmptyId { get; set; }
        decimal FormIfYesOrPop { get; set; }
        decimal FormIfNoOrEmpty { get; set; }
        int RepeatingMax { get; set; }
        int RepeatingMin { get; set; }
        bool RepeatingLock { get; set; }
        bool IsClonableFrom { get; set; }
        bool IsClonableTo { get; set; }
        bool IsMandatory { get; set; }
        bool IsReadOnly { get; set; }
        #endregion
        /// <summary>
        /// CompareTo takes object, the shape of IComparable, though this interface does not inherit
        /// it.
        /// </summary>
        int CompareTo(object obj);
    }
}
