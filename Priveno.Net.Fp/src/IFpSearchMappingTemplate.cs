/*
 * Source name and type with a default field name for a search mapping.
 */
namespace Priveno.Net.Fp
{
    public interface IFpSearchMappingTemplate
    {
        string SourceName { get; set; }
        SearchDataType SourceType { get; set; }
        string DefaultFieldName { get; set; }

    }
}
