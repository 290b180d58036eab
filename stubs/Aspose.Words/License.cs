// Stand-in for Aspose.Words (paid licence, not available here): only the members this project calls, on DocumentFormat.OpenXml.
using System;

namespace Aspose.Words
{
    /// <summary>
    /// No licence for the real library exists here, so SetLicense always refuses, as the real
    /// library does when it cannot find a licence file.
    /// </summary>
    public class License
    {
        public void SetLicense(string licenseName)
        {
            throw new InvalidOperationException("No Aspose.Words licence is available ('" + licenseName
                + "' cannot be used): this build carries a stand-in for the paid library, without any licence.");
        }
    }
}
