/*
 * Mapping between a remote name and a local name with a SettingType data type;
 * PopulateFromTemplate works from MappingTemplate.
 */
#region Namespaces


#endregion

namespace Priveno.Net.Fp
{
    public interface IFpMapping
    {
        IFpMappingTemplate MappingTemplate { get; set; }
        int ParameterOrder { get; set; }
        string RemoteName { get; set; }
        string LocalName { get; set; }
        string Description { get; set; }
        SettingType MappingDataType { get; set; }
        void PopulateFromTemplate();
    }
}
