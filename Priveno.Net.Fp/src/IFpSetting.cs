/*
 * A setting value attached to a parent by name and id; its type, name, description, default,
 * mandatory flag, presets and value maximum length have getters only, beside SettingTemplate.
 */
#region Namespaces

using System;
using System.Collections.Generic;

#endregion

namespace Priveno.Net.Fp
{
    public interface IFpSetting
    {
        IFpSettingTemplate SettingTemplate { get; set; }
        string SettingValue { get; set; }
        string ParentName { get; set; }
        Decimal ParentId { get; set; }
        int SettingValueMaxLength { get; }
        string SettingValueDefault { get; }
        SettingType SettingType { get; }
        string SettingName { get; }
        string SettingDescription { get; }
        bool IsMandatory { get; }
        List<string> SettingPresets { get; }
    }
}
