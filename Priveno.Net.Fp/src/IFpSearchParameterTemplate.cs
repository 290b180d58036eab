/*
 * Describes one search parameter a connector needs: name, type, description, default and mandatory
 * flag.
 */
namespace Priveno.Net.Fp
{
    public interface IFpSearchParameterTemplate
    {
        string ParameterName { get; set; }
        SearchDataType ParameterType { get; set; }
        string ParameterDescription { get; set; }
        string ParameterDefaultValue { get; set; }
        bool IsMandatory { get; set; }

    }
}
