/*
 * Read-only event data for log entries, carrying a message, entry type, source location and form
 * id; ReplaceEvaluator raises it through RaiseWriteLogEvent with a form id of 0.
 */
using System;

namespace Priveno.Net.Fp.Exporter {
    public class WriteLogEventArgs : EventArgs
	{
		public EntryType EvtType { get; private set; }
		public string Message { get; private set; }
		public string Location { get; private set; }
		public decimal FormId { get; private set; }

		public WriteLogEventArgs(string strMessage, EntryType intEntryType, string strLocation, decimal decFormId)
		{
			this.Message = strMessage;
			this.EvtType = intEntryType;
			this.Location = strLocation;
			this.FormId = decFormId;
		}

	}
}
