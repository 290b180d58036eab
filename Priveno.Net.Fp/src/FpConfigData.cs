/*
 * Plain data holder grouping a decimal config version with compressed config and server-config
 * strings, their compressed checksums and a description; every property is freely readable and
 * writable, with no validation.
 */
namespace Priveno.Net.Fp
{
    public class FpConfigData
    {
        public decimal ConfigDataVersion {
            get;
            set;
        }
        public string ConfigCompressed {
            get;
            set;
        }
        public string ServerConfigCompressed {
            get;
            set;
        }
        public string Description {
            get;
            set;
        }
        public string ConfigChecksumCompressed {
            get;
            set;
        }
        public string ServerConfigChecksumCompressed {
            get;
            set;
        }
    }
}
