/*
 * Kind of form definition, read and set through IFpExportFormDef.FormType.
 */
namespace Priveno.Net.Fp
{
    public enum FormType
    {
        None = 0,
        Normal = 1,
        SubForm = 2,
        SearchCriteria = 3,
        SearchResult = 4,
        SearchDetails = 5,
        Audit = 6,
        Test = 7,
        SearchAssistant = 8
    }
}
