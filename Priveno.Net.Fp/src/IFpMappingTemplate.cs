/*
 * Template for an IFpMapping: remote name, order, description, data type and mandatory flag.
 */
namespace Priveno.Net.Fp
{
    public interface IFpMappingTemplate
    {
        int ParameterOrder { get; set; }
        string RemoteName { get; set; }
        string Description { get; set; }
        SettingType MappingDataType { get; set; }
        bool IsMandatory { get; set; }
    }
}
