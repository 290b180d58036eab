/*
 * Maps a source name to a target name with a data type; PopulateFromTemplate works from
 * MappingTemplate, which has matching members.
 */
namespace Priveno.Net.Fp
{
    public interface IFpExportMapping
    {
        IFpExportMappingTemplate MappingTemplate { get; set; }
        int ParameterOrder { get; set; }
        string SourceName { get; set; }
        string TargetName { get; set; }
        string Description { get; set; }
        ExportDataType MappingDataType { get; set; }
        void PopulateFromTemplate();

    }
}
