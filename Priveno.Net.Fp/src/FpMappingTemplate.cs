/*
 * A mapping template keyed by remote name, with parameter order, description, a SettingType data
 * type and a mandatory flag. Each of the five properties is a DataMember, so the data contract
 * serializer writes them all.
 */
using System;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp
{
    [DataContract]
    public class FpMappingTemplate : MarshalByRefObject, IFpMappingTemplate
    {
        [DataMember]
        public int ParameterOrder { get; set; }

        [DataMember]
        public string RemoteName { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public SettingType MappingDataType { get; set; }

        [DataMember]
        public bool IsMandatory { get; set; }
    }
}
