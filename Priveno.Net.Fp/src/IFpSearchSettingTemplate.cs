/*
 * Template for a search setting: type, name, description, mandatory flag and default.
 */
namespace Priveno.Net.Fp
{
    public interface IFpSearchSettingTemplate
    {
        SearchSettingType SettingType { get; set; }
        string SettingName { get; set; }
        string SettingDescription { get; set; }
        bool IsMandatory { get; set; }
        string SettingValueDefault { get; set; }
    }
}
