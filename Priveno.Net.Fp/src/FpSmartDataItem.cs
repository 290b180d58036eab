/*
 * Holds one smart-field value with its confidence and source, and finds its matching definition in
 * FpConfig.SmartFieldDefs by comparing a source-qualified name without regard to case.
 */
using Priveno.Net.Fp;
using System.Linq;

namespace Priveno.Net.Fp
{
    public class FpSmartDataItem
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public int Confidence { get; set; }
        public SmartFieldSource Source { get; set; }
        /// <summary>
        /// Joins the source and the name with a dot. For example, a Source named X and a Name of
        /// Email give "X.Email".
        /// </summary>
        public string DataName { get { return string.Format("{0}.{1}", Source, Name); } }
        public InputMode InputMode { get; set; } = InputMode.SmartField;

        public FpSmartFieldDef SmartFieldDef
        {
            get
            {
                FpSmartFieldDef result = null;
                if (!string.IsNullOrEmpty(DataName))
                {
                    // Runs on every read. The first match under the current culture, ignoring
                    // case, wins, and null is returned when no definition matches.
                    result = FpConfig.SmartFieldDefs.Where(s => string.Equals(s.DataName, DataName, System.StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
                }
                return result;
            }
        }
    }

    public class FpSmartFieldDef
    {
        public string DataName { get; set; }
        public bool ShowInAppDesigner { get; set; }
        public bool ShowInClient { get; set; }
        public bool IsPrimary { get; set; }
        public SmartFieldSource SmartFieldSource { get; set; }
    }
}
