/*
 * Describes one mapping a connector requires: target name, description, data type, a mandatory
 * flag and its ParameterOrder position. AddRequiredMapping builds these.
 */
using System;

namespace Priveno.Net.Fp
{
    public class FpExportMappingTemplate : MarshalByRefObject, IFpExportMappingTemplate
    {
        public int ParameterOrder { get; set; }

        public string TargetName { get; set; }

        public string Description { get; set; }

        public bool IsMandatory { get; set; }

        public ExportDataType MappingDataType { get; set; }
    }
}
