/*
 * Template for an export setting: type, name, description, mandatory flag and default value.
 */
namespace Priveno.Net.Fp
{
    public interface IFpExportSettingTemplate
    {
        ExportSettingType SettingType { get; set; }
        string SettingName { get; set; }
        string SettingDescription { get; set; }
        bool IsMandatory { get; set; }
        string SettingValueDefault { get; set; }
    }
}
