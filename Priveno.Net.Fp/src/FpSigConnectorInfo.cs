using System;

namespace Priveno.Net.Fp
{
	/// <summary>
    /// FpSigConnectorInfo class
	/// </summary>
	public class FpSigConnectorInfo
	{
        /// <summary>
        /// SearchConnectorName
        /// </summary>
        public String SearchConnName;

        /// <summary>
        /// SearchConnectorDescription
        /// </summary>
        public String SearchConnDesc;

        /// <summary>
        /// SearchConnectorDLLName
        /// </summary>
        public String SearchConnDllName;

        /// <summary>
        /// FpSigConnectorInfo - Constructor
        /// </summary>
		public FpSigConnectorInfo()
		{
}

        /// <summary>
        /// FpSigConnectorInfo - Constructor
        /// </summary>
        /// <param name="strSearchConnName">SearchConnName</param>
        /// <param name="searchConnDesc">SearchConnDesc</param>
        /// <param name="searchConnDllName">SearchConnDllName</param>
		public FpSigConnectorInfo(string strSearchConnName, string searchConnDesc, string searchConnDllName)
        {
            // Values are stored without checks. The parameterless constructor leaves all three
            // fields null.
            SearchConnName = strSearchConnName;
            SearchConnDesc = searchConnDesc;
            SearchConnDllName = searchConnDllName;
        }
    }
}
