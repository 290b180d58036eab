/*
 * Describes one configuration record for data-contract serialization and builds a list of such
 * records from XML. ReadXml loads a DataSet using the schema embedded in the XML, walks the rows
 * of the first table and maps each row's columns through FpServerLib parsers into the constructor.
 * The constructor stores its arguments straight into the fields, while the Description setter
 * sends new values through FpLib.ValidateString.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp {
    [DataContract]
    public class FpConfigInfo : IFpConfigInfo {
        /// <summary>
        /// Upper bound passed to the Description validation and exposed read-only through
        /// DescriptionMaxLength.
        /// </summary>
        public const int DESCRIPTION_MAX_LENGTH = 250;

        private bool _isActive;
        private decimal _configId;
        private int _configMobileVersionId;
        private IFpDateTime _lastUpdated;
        private string _description;


        public FpConfigInfo(decimal configId, bool isActive, int configMobileVersionId, IFpDateTime lastUpdated, String description) {
            _configId = configId;
            _isActive = isActive;
            _configMobileVersionId = configMobileVersionId;
            _lastUpdated = lastUpdated;
            _description = description;
        }

        [DataMember]
        public bool IsActive {
            get { return _isActive; }
            set { _isActive = value; }
        }

        [DataMember]
        public decimal ConfigId {
            get { return _configId; }
            set { _configId = value; }
        }

        [DataMember]
        public int ConfigMobileVersionId {
            get { return _configMobileVersionId; }
            set { _configMobileVersionId = value; }
        }

        [DataMember]
        public IFpDateTime LastUpdated {
            get { return _lastUpdated; }
            set { _lastUpdated = value; }
        }

        [DataMember]
        public string Description {
            get { return _description; }
            // Validated against a 0 to DESCRIPTION_MAX_LENGTH range; the constructor assigns
            // _description directly, so a description given there does not pass through this
            // check.
            set { _description = FpLib.ValidateString(value, 0, DESCRIPTION_MAX_LENGTH, false, "Description"); }
        }

        [IgnoreDataMember]
        public int DescriptionMaxLength {
            get { return DESCRIPTION_MAX_LENGTH; }
        }

        public static IEnumerable<FpConfigInfo> ReadXml(string xml) {
            List<FpConfigInfo> fpConfigInfos = new List<FpConfigInfo>();
            DataSet ds = new DataSet();
            // ReadSchema makes the DataSet take its table and column definitions from a schema
            // embedded in the XML text itself.
            ds.ReadXml(new StringReader(xml), XmlReadMode.ReadSchema);
            // Only the first table is read: a table with no rows gives an empty list, and XML that
            // yields no table at all makes Tables[0] throw.
            foreach (DataRow dr in ds.Tables[0].Rows) {
                bool isActive = Convert.ToBoolean(FpServerLib.ParseBoolean(dr, "Active"));
                decimal configId = Convert.ToDecimal(FpServerLib.ParseDecimal(dr, "ConfigID"));
                int configMobileVersionId = Convert.ToInt32(FpServerLib.ParseInteger(dr, "ConfigMobileVersionID"));
                // The parsed value is wrapped in FpDateTime to fit the IFpDateTime field.
                IFpDateTime lastUpdated = new FpDateTime(FpServerLib.ParseDateTime(dr, "LastUpdated"));
                // The ConfigVersionDescription column supplies the Description value.
                String description = FpServerLib.ParseString(dr, "ConfigVersionDescription");

                FpConfigInfo fpConfigInfo = new FpConfigInfo(configId, isActive, configMobileVersionId, lastUpdated, description);

                fpConfigInfos.Add(fpConfigInfo);
            }
            return fpConfigInfos;
        }
    }
}
