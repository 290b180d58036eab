/*
 * Template for a setting: type, name and description with length limits, value maximum length with
 * a getter-only upper bound, default, mandatory flag and preset values.
 */
using System.Collections.Generic;

namespace Priveno.Net.Fp
{
    public interface IFpSettingTemplate
    {
        SettingType SettingType { get; set; }
        string SettingName { get; set; }
        int SettingNameMaxLength { get; }
        string SettingDescription { get; set; }
        int SettingDescriptionMaxLength { get; }
        int SettingValueMaxLength { get; set; }
        int SettingValueMaxLengthMax { get; }
        string SettingValueDefault { get; set; }
        bool IsMandatory { get; set; }
        List<string> SettingPresets { get; set; }
    }
}
