/*
 * Event arguments that carry one FpLogItem to log subscribers.
 */
using System;

using Priveno.Net.Fp.Std.Model;

namespace Priveno.Net.Fp.Exporter
{
    public class LogEventArgs2 : EventArgs
    {
        public FpLogItem LogItem {get;set;}
    }


}
