/*
 * Describes one setting a connector requires: name, type, description, default value and a
 * mandatory flag. AddRequiredSetting in the connector base fills one from its arguments.
 */
using System;

namespace Priveno.Net.Fp
{
    public class FpExportSettingTemplate : MarshalByRefObject, IFpExportSettingTemplate
    {
        public string SettingName { get; set; }

        public ExportSettingType SettingType { get; set; }

        public string SettingDescription { get; set; }

        public bool IsMandatory { get; set; }

        public string SettingValueDefault { get; set; }
    }
}
