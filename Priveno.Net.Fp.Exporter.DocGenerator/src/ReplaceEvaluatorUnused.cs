/*
 * Aspose.Words replace callback that deletes every match by replacing it with an empty string and
 * always returning Replace, so the matched text is removed from the document.
 */
using Aspose.Words;
using Aspose.Words.Replacing;
using System;

namespace Priveno.Net.Fp.Exporter {
    public class ReplaceEvaluatorUnused : IReplacingCallback
	{
		DocumentBuilder _docBuilder;

		public ReplaceEvaluatorUnused(DocumentBuilder objDocBuilder)
		{
			_docBuilder = objDocBuilder;
		}

		public ReplaceAction Replacing(ReplacingArgs e)
		{
			return this.IReplacingCallback_Replacing(e);
		}

		public ReplaceAction IReplacingCallback_Replacing(ReplacingArgs e)
		{
			return DoReplace(e) ? ReplaceAction.Replace : ReplaceAction.Skip;
		}

		private bool DoReplace(ReplacingArgs e)
		{
			bool isdone = false;

			try
			{
				e.Replacement = "";
				isdone = true;
			}
			catch (Exception)
			{
			}

			return isdone;
		}
	}
}
