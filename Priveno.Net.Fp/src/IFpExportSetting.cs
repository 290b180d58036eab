/*
 * A setting value attached to a parent by name and id; its name, description, type, default,
 * mandatory flag and presets have getters only, beside SettingTemplate.
 */
using System.Collections.Generic;

namespace Priveno.Net.Fp
{
    public interface IFpExportSetting
    {
        IFpExportSettingTemplate SettingTemplate { get; set; }
        string SettingValue { get; set; }
        string ParentName { get; set; }
        decimal ParentId { get; set; }
        int SettingValueMaxLength { get; }
        string SettingValueDefault { get; }
        ExportSettingType SettingType { get; }
        string SettingName { get; }
        string SettingDescription { get; }
        bool IsMandatory { get; }
        List<string> SettingPresets { get; }

    }
}
