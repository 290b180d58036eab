/*
 * Template for an export mapping: target, order, description, data type and mandatory flag.
 */
namespace Priveno.Net.Fp
{
    public interface IFpExportMappingTemplate
    {
        int ParameterOrder { get; set; }
        string TargetName { get; set; }
        string Description { get; set; }
        bool IsMandatory { get; set; }
        ExportDataType MappingDataType { get; set; }
    }
}
