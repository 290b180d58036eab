/*
 * Acts as the Aspose.Words find-and-replace callback that turns each matched placeholder of the
 * form {!NAME|CODE|flag!} into content from one export form. DoReplace splits the match, first
 * tries a form property named NAME, and otherwise finds the field NAME and dispatches on CODE.
 * Text codes yield a replacement string. Image, embedded, signature and subform codes instead
 * insert nodes at the match through the shared DocumentBuilder. Statement text inside a list
 * paragraph is expanded into one cloned list paragraph per line, and an empty result replaces the
 * match with a fixed marker text.
 */
using Aspose.Words;
using Aspose.Words.Replacing;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Priveno.Net.Fp.Exporter
{
    public class ReplaceEvaluator : IReplacingCallback
	{
		public delegate void WriteLogEventHandler(object sender, WriteLogEventArgs e);
		/// <summary>
		/// Receives the messages built by ManageMessage, which is called when an IMAG or SIGI image
		/// fails to load.
		/// </summary>
		public event EventHandler<WriteLogEventArgs> RaiseWriteLogEvent;

		DocumentBuilder _docBuilder;
		IFpExportForm _frm;
		IFpExportResources _exportResources;
		string _templateFolderPath;
        bool _exportAbandonedSubForms;
        /// <summary>
        /// Written over any placeholder that resolves to an empty string, including image and
        /// subform placeholders whose content was inserted as separate nodes.
        /// </summary>
        private const string UNUSED_PLACEHOLDER_TEXT = "{!UNUSED_FOR_REMOVAL|XXXX!}";
		/// <summary>
		/// Negative sentinel meaning no usable size was given; InsertImage turns any value below 1
		/// into 50.
		/// </summary>
		private const double DEFAULT_IMAGE_DIMENSION = -1.0;
		IFpTranscriber _transcriber;

        [Obsolete("Use new overload which includes optional reference to audio transcriber")]
        public ReplaceEvaluator(
			DocumentBuilder objDocBuilder,
			IFpExportForm frm,
			IFpExportResources exportResources,
			string templateFolderPath,
			bool exportAbandonedSubForms
		)
			: this(objDocBuilder, frm, exportResources, templateFolderPath, exportAbandonedSubForms, null, "", "")
        {
        }

		/// <summary>
		/// Comma-separated pair of words that replace "Yes" and "No" in FTXT/CTXT output, for
		/// example "Ja,Nein"; it stays empty unless the constructor receives text containing a
		/// comma.
		/// </summary>
		string _ftxtForYesNo = "";
		/// <summary>
		/// Passed unchanged to DocGenerator.CreateDocument when a subform is rendered.
		/// </summary>
		string _subformTemplateSuffix = "";

		public ReplaceEvaluator(
			DocumentBuilder objDocBuilder, 
			IFpExportForm frm, 
			IFpExportResources exportResources, 
			string templateFolderPath,
            bool exportAbandonedSubForms,
			IFpTranscriber transcriber,
			string ftxtForYesNo,
			string subformTemplateSuffix
		)
        {
            _docBuilder = objDocBuilder;
            _frm = frm;
            _exportResources = exportResources;
            _templateFolderPath = templateFolderPath;
            _exportAbandonedSubForms = exportAbandonedSubForms;
			_transcriber = transcriber;

			// A value without a comma could not be split into the Yes and No pair, so it is
			// ignored and _ftxtForYesNo stays empty.
			if (!string.IsNullOrEmpty(ftxtForYesNo) && ftxtForYesNo.Contains(","))
            {
				_ftxtForYesNo = ftxtForYesNo;
            }

			_subformTemplateSuffix = subformTemplateSuffix;
		}

		public ReplaceAction Replacing(ReplacingArgs e)
		{
			return this.IReplacingCallback_Replacing(e);
        }

        public ReplaceAction IReplacingCallback_Replacing(ReplacingArgs e)
        {
            // Skip leaves the matched text as it is, so a false result from DoReplace means Aspose
            // does not apply e.Replacement.
            return DoReplace(e) ? ReplaceAction.Replace : ReplaceAction.Skip;

        }

		private void ManageMessage(string strmessage)
		{
			// Every message is logged as an Exception entry, with this method as its location and
			// a form id of 0.
			WriteLogEventArgs logEventArgs = new WriteLogEventArgs(strmessage, EntryType.Exception, "ReplaceEvaluator.ManageMessage", 0);

			// EVENT  RERAISED TO TRANSIT UP
			EventHandler<WriteLogEventArgs> handler = RaiseWriteLogEvent;

			// Event will be null if there are no subscribers
			if (handler != null)
			{
				handler(this, logEventArgs);
			}
		}

		private bool DoReplace(ReplacingArgs e)
		{
			bool isdone = false;
			string strreplacement = "";
			bool isVersionedText = false;
			bool isStatement = false;

			try
			{
				// For example "{!PHOTO|IMAG|120!}" gives ["PHOTO", "IMAG", "120"]; element 0 is
				// read by every later step.
				string[] strPlaceholder = ParsePlaceholder(e.Match.ToString());

				//INFO: ultimately task is to check if this is a placeholder for a statement field 
				isStatement = PlaceholderIsStatement(strPlaceholder[0]);

				//INFO: start by assuming we will replace a field-value, not a property-value
				isdone = ResolvePropertyValue(strPlaceholder, ref strreplacement);
				if (!isdone)
				{
					//INFO: 
					//	- isStatement is needed to check if we are in a list item
					//  - isVersionedText is true when the content in strreplacement is e.g. a Statement 
					//    and contains ControlChar.Crlf 
					isdone = ResolveFieldValue(strPlaceholder, e, ref strreplacement, ref isVersionedText);
				}
			}
			catch (Exception)
			{
				isdone = false;
			}
			finally
			{
				// This block runs even after an exception, so any text already resolved is still
				// applied.
				if (!string.IsNullOrEmpty(strreplacement))
				{
					//INFO: see if we need to create list, will only be done only when the place holder is in a list
					// otherwise one more list item will be created in a word
                    if (((Paragraph)e.MatchNode.ParentNode).IsListItem && isStatement)
						BuildAndInsertList((Run)e.MatchNode, strreplacement, isVersionedText);
					else
					{
						// Statement and list text reaches this point even when isdone was false,
						// and isdone is then forced to true so the string is applied.
						e.Replacement = strreplacement;
						isdone = true;
					}
				}
				else
				{
					// Reached when nothing resolved, and also after an image or subform was
					// inserted; in the latter case isdone is true, so the match text becomes the
					// marker.
					e.Replacement = UNUSED_PLACEHOLDER_TEXT;
				}
			
			}

			return isdone;
		}

		/// <summary>
		/// TASK : ultimately the task is to check if this is a placeholder for a statement field 
		/// </summary>
		private bool PlaceholderIsStatement(string strPlaceholderName)
		{
            // Case-insensitive; "Notes-Statement" and "notes.statement" both count, but
            // "statement" alone does not.
            return string.IsNullOrEmpty(strPlaceholderName)
                ? false
                : strPlaceholderName.ToLower().EndsWith("-statement") || strPlaceholderName.ToLower().EndsWith(".statement");
		}

		private void BuildAndInsertList(Run matchNode, string replaceText, bool isVersionedText)
		{
			try
			{
				// Check if parent of the match node is list item
				if (matchNode.ParentParagraph.IsListItem)
				{
					//Get word document
					Aspose.Words.DocumentBase docBase = matchNode.Document;

					//Find list into which the content will be inserted
					ListFormat objList = matchNode.ParentParagraph.ListFormat;

					// Splitting on the character array breaks on either '\r' or '\n' and drops the
					// empty pieces, so "a\r\nb" becomes ["a", "b"].
					string[] items = replaceText.Split(ControlChar.CrLf.ToArray(), StringSplitOptions.RemoveEmptyEntries);

					//INFO: this is the place holder para
					Paragraph objParaCloneMaster = (Paragraph)matchNode.ParentParagraph.Clone(true);

					//Create list items and apply list formatting
					List<Paragraph> paragraphList = GenerateParagraphList(items, isVersionedText, docBase, objParaCloneMaster);

					if (paragraphList != null &&  paragraphList.Any())
					{
						foreach (Paragraph para in paragraphList)
						{
							// Insert  list item before match node
							matchNode.ParentParagraph.ParentNode.InsertBefore(para, matchNode.ParentParagraph);
						}
					}
					// remove the match paragraph
					matchNode.ParentParagraph.Remove();
				}
			}
			catch (Exception e)
			{
				string logMessage = e.Message;
			}
		}

		/// <summary>
		/// Builds one detached paragraph for each non-blank trimmed item. Each paragraph is a fresh
		/// deep clone of the master, emptied and given a single run holding the item text.
		/// </summary>
		private List<Paragraph> GenerateParagraphList(string[] strItems, bool isVersionedText, Aspose.Words.DocumentBase docBase,  Paragraph objParaCloneMaster)
		{
			List<Paragraph> objPara = new List<Paragraph>();

			if (strItems != null && strItems.Any() && objParaCloneMaster != null)
			{
				for (int i = 0; i < strItems.Length; i++)
				{
					// Title of the item
					string item = strItems[i].Trim();
					if (!string.IsNullOrEmpty(item))
					{
						// Statement text gets a paragraph break character appended inside its run.
						if (isVersionedText)
							item = item + ControlChar.ParagraphBreakChar;

						Run newRun = new Run(docBase, item);

						//INFO: Can't use para format from master.  Have to deep clone to avoid error for list format.
						//INFO: Real danger of  Exception thrown: 'System.Exception' in Aspose.Words.DLL...An item with the same key has already been added
						Paragraph newPara = (Paragraph)objParaCloneMaster.Clone(true);
                        // Drops the placeholder's runs from the clone so only the item text
                        // remains.
                        newPara.ChildNodes.Clear();

						newPara.ChildNodes.Add(newRun);

						objPara.Add(newPara);
					}
				}
			}
			return objPara;
		}

		/// <summary>
		/// Returns true whenever the form has a non-empty property named NAME, looked up in upper
		/// case. Names containing DATE or TIME are parsed as timestamps and reformatted. All other
		/// values are copied as they are.
		/// </summary>
		private bool ResolvePropertyValue(string[] strPlaceholder, ref string strReplacement)
		{
			try
			{
				if (strPlaceholder!=null && strPlaceholder.Any())
				{
					string nameComponent = strPlaceholder[0];

					string formPropValue = _frm.GetFormProperty(nameComponent.ToUpper());

					if (!string.IsNullOrEmpty(formPropValue))
					{
						if (nameComponent.Contains("DATE") || nameComponent.Contains("TIME"))
						{
							DateTime newDateTime;
							// The last character of the stored value is removed before matching
							// the pattern, and the value is read as UTC. If parsing fails,
							// strReplacement keeps whatever it held on entry, and the method still
							// returns true.
							if (DateTime.TryParseExact(formPropValue.Remove(formPropValue.Length - 1), "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out newDateTime))
							{
								if (nameComponent.Contains("DATETIME"))
								{
									// "g" gives the short date and short time in the current
									// culture; "d" below gives only the date and "T" only the long
									// time.
									strReplacement = newDateTime.ToString("g");
								}

								// Any name containing DATETIME also contains DATE, so the DATE
								// check only applies when DATETIME did not match.
								else if (nameComponent.Contains("DATE"))
								{
									strReplacement = newDateTime.ToString("d");
								}
								else if (nameComponent.Contains("TIME"))
								{
									strReplacement = newDateTime.ToString("T");
								}
								else
								{
									strReplacement = newDateTime.ToString("g");
								}
							}
						}
						else
						{
							strReplacement = formPropValue;
						}
						return true;
					}
				}
			}
			catch (Exception)
			{
			}

			return false;
		}

		/// <summary>
		/// Needs at least NAME and CODE; an optional third part is a flag, which the image codes
		/// read as a size. On any failure it returns false, but strReplacement is still updated in
		/// finally whenever a candidate string was produced.
		/// </summary>
		private bool ResolveFieldValue(string[] strPlaceholder, ReplacingArgs e, ref string strReplacement, ref bool isVersionedText)
		{
			bool isdone = false;
			string strReplaceCandidate = "";
			isVersionedText = false;

			try
			{
				if (strPlaceholder == null)
					throw new NullReferenceException("There is no placeholder array");

				if (strPlaceholder.Count() < 2)
					throw new ArgumentException("There aren't enough components in the placeholder");

				string strFieldName = strPlaceholder[0];
				string strAltFieldNamePart = strPlaceholder[1];
				if (!String.IsNullOrEmpty(strAltFieldNamePart))
					strAltFieldNamePart = strAltFieldNamePart.ToUpper();
				string strFlag = "";
				if (strPlaceholder.Count() >= 3)
					strFlag = strPlaceholder[2];

				// get the field matching the field in placeholder
				IFpExportField fld = GetField(strFieldName);

				if (fld == null)
					throw new NullReferenceException("There is no field of that name");

				bool imageResolved = false;

				switch (strAltFieldNamePart)
				{
					case "IMAG":
						// The image cases insert content themselves and leave strReplaceCandidate
						// empty, so DoReplace later writes the marker over the match.
						isdone = GetImagFromField(fld, strFlag, e);
						if (isdone)
							imageResolved = true;
						break;

					case "EMBD":
						isdone = GetEMBDFromField(fld, strFlag, e);
						if (isdone)
							imageResolved = true;
						break;

					case "SIGI":
						isdone = GetSigiFromField(fld, strFlag, e);
						if (isdone)
							imageResolved = true;
						break;

					case "SFRM":
						isdone = GetSfrmFromField(fld, e);
						if (isdone)
							imageResolved = true;
						break;

					case "CODE":
						strReplaceCandidate = fld.CodeValue;
                        isdone = true;
                        break;

                    case "CVAL":
                        // Uses the current culture, for example 1234.5 gives "1,234.50" under an
                        // English culture.
                        strReplaceCandidate = fld.NumericValue.ToString("#,##0.00");
                        isdone = true;
                        break;

					case "FCHK":
						strReplaceCandidate = fld.FieldChecksum;
						isdone = true;
						break;

					case "FTS":
						DateTime dt = fld.FieldTimestamp;
						strReplaceCandidate = dt.ToString("G");
						isdone = true;
						break;

					case "FTXT":
						isdone = GetFtxtFromField(fld, false, ref strReplaceCandidate, ref isVersionedText);
						break;

					case "CTXT":
						isdone = GetFtxtFromField(fld, true, ref strReplaceCandidate, ref isVersionedText);
						break;

					case "IFRM":
						strReplaceCandidate = fld.InputFrom;
						isdone = true;
						break;

					case "IVAL":
						strReplaceCandidate = fld.NumericValue.ToString("G");
						isdone = true;
						break;

					case "MCHK":
						strReplaceCandidate = fld.MediaChecksum;
						isdone = true;
						break;

					case "MFIL":
						// MediaId is zero-padded to 28 digits and the media type is appended after
						// a dot, the same key the image loaders pass to GetMediaBytes.
						strReplaceCandidate = fld.MediaId.ToString("0000000000000000000000000000") + "." + fld.MediaType;
						isdone = true;
						break;

					case "MID":
						strReplaceCandidate = fld.MediaId.ToString("0000000000000000000000000000");
						isdone = true;
						break;

					case "MTYP":
						strReplaceCandidate = fld.MediaType;
						isdone = true;
						break;

					case "RTXT":
						strReplaceCandidate = fld.TextValue;
						isdone = true;
						break;

					case "SID":
						strReplaceCandidate = fld.SearchId.ToString("0000000000000000000000000000");
						isdone = true;
						break;

					case "SIGD":
						DateTime dtSigd = fld.FieldTimestamp;
						// Unlike FTS, the timestamp is converted to local time and only the date
						// part is shown.
						strReplaceCandidate = dtSigd.ToLocalTime().ToString("d");
						isdone = true;
						break;

					case "SKSHA":
						strReplaceCandidate = fld.SigningKeySha256;
						isdone = true;
						break;

					default:
						// Any code not listed above, including an empty one, falls back to the
						// formatted text value.
						if ((string.IsNullOrEmpty(strReplaceCandidate)) && !imageResolved)
						{
							strReplaceCandidate = fld.TextValueFormatted;
							isdone = true;
						}
						break;
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				if (!string.IsNullOrEmpty(strReplaceCandidate))
				{
					strReplacement = strReplaceCandidate;
				}
			}

			return isdone;
		}

		private bool GetImagFromField(IFpExportField fld, string strImageDimension, ReplacingArgs e)
		{
			bool isdone = false;
			byte[] objImagBytes = null;

			try
			{
				// Media for IMAG is requested with the "M" argument; GetSigiFromField uses "L" and
				// then decrypts.
				objImagBytes = _exportResources.GetMediaBytes(fld.MediaId.ToString("0000000000000000000000000000") + "." + fld.MediaType, "M");

				if (objImagBytes != null)
				{
					// An empty, unparsable or zero flag becomes DEFAULT_IMAGE_DIMENSION, which
					// InsertImage then raises to 50.
					double dblDimension = ParseImageDimension(strImageDimension);

					// instantiate a memory stream object
					Image image;

					// The stream stays open until the image has been inserted.
					using (MemoryStream ms = new MemoryStream(objImagBytes, 0, objImagBytes.Length))
					{
						// The stream stays open until the image is inserted.
						image = Image.FromStream(ms, true);

						if (InsertImage(e, image, dblDimension) == "OK")
						{
							isdone = true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				var bytesCount = objImagBytes == null ? 0 : objImagBytes.Length;
				this.ManageMessage("GetImagFromField exception on image [" + fld.MediaId.ToString() + " " + fld.MediaType + "] bytes [" + bytesCount.ToString() + "] msg [" + ex.Message + "]");
			}

			return isdone;
		}

		private bool GetEMBDFromField(IFpExportField fld, string strImageDimension, ReplacingArgs e)
		{
			bool isdone = false;

			try
			{
				if (!string.IsNullOrEmpty(fld.Media))
				{
					// The image bytes are stored in the field itself as base64, so no resource
					// lookup is needed; a decoding or image error returns false without logging.
					byte[] objImagBytes = Convert.FromBase64String(fld.Media);

					if (objImagBytes != null)
					{
						double dblDimension = ParseImageDimension(strImageDimension);
						Image image;
						using (MemoryStream ms = new MemoryStream(objImagBytes, 0, objImagBytes.Length))
						{
							image = Image.FromStream(ms, true);

							if (InsertImage(e, image, dblDimension) == "OK")
							{
								isdone = true;
							}
						}
					}
				}
			}
			catch (Exception)
			{

			}

			return isdone;
		}

		private bool GetSigiFromField(IFpExportField fld, string strImageDimension, ReplacingArgs e)
		{
			bool isdone = false;
			byte[] objImagBytes = null;

			try
			{
				objImagBytes = _exportResources.GetMediaBytes(fld.MediaId.ToString("0000000000000000000000000000") + "." + fld.MediaType, "L");

				if (objImagBytes != null)
				{
					double dblDimension = ParseImageDimension(strImageDimension);

					string strSigningKey = fld.GetSigningKey();
					// The fetched bytes are decrypted with the field's signing key before they are
					// read as an image.
					byte[] objActualBytes = _exportResources.DecryptBytes(objImagBytes, strSigningKey);

					Image image;
					using (MemoryStream ms = new MemoryStream(objActualBytes, 0, objActualBytes.Length))
					{
						image = Image.FromStream(ms, true);

						if (InsertImage(e, image, dblDimension) == "OK")
						{
							isdone = true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				this.ManageMessage("GetSigiFromField exception on image [" + fld.MediaId.ToString() + " " + fld.MediaType + "] bytes [" + (objImagBytes==null?0:objImagBytes.Length).ToString() + "] msg [" + ex.Message + "]");
			}

			return isdone;
		}

		private double ParseImageDimension(string strCandidate)
		{
			double dblDimension = DEFAULT_IMAGE_DIMENSION;
			if (!string.IsNullOrEmpty(strCandidate))
			{
				// A parse failure sets the value to 0, which the next check turns into the
				// default, so "abc", "0" and "" all give -1. Parsing uses the current culture.
				double.TryParse(strCandidate, out dblDimension);
				if (dblDimension == 0)
				{
					dblDimension = DEFAULT_IMAGE_DIMENSION;
				}
			}
			return dblDimension;
		}

		private bool GetSfrmFromField(IFpExportField fld, ReplacingArgs e)
		{
			bool isdone = false;

			try
			{
				// Only the first subform whose state passes CanExportSubForm is rendered, because
				// of the break. The method returns true even when no subform qualifies.
				foreach (IFpExportForm subForm in fld.ExportableSubForms)
				{
					if (this.CanExportSubForm(subForm.FormState))
					{
						DocGenerator objDg = new DocGenerator();
						// Each subform is rendered as a complete document through DocGenerator
						// with the same resources and settings, then spliced in after the
						// paragraph holding the match.
						Document src = objDg.CreateDocument(_exportResources, subForm, subForm.ExportFormDef.AltFormName, _templateFolderPath, true, _exportAbandonedSubForms, _transcriber, _ftxtForYesNo,_subformTemplateSuffix, true);

						_docBuilder.MoveTo(e.MatchNode);
						ReplaceEvaluator.InsertDocument(e.MatchNode.ParentNode, src);
						break;
					}
				}

				isdone = true;
			}
			catch (Exception)
			{
			}

			return isdone;
		}

        private bool CanExportSubForm(FormState intFormState)
        {
            // Final states are always exported; any other state is exported only when
            // _exportAbandonedSubForms is set.
            List<FormState> objAllowableStatesToExport = new List<FormState> { FormState.SavedFinal, FormState.SignedFinal, FormState.ExportedFinal, FormState.SentFinal };

            bool canExport = objAllowableStatesToExport.Contains(intFormState);
            if (!canExport)
            {
                canExport = _exportAbandonedSubForms & !objAllowableStatesToExport.Contains(intFormState);
            }

            return canExport;
        }

        private Dictionary<string, string> GetYesNoOptionsOtherLanguage(string ftxtForYesNo)
		{
			Dictionary<string, string> dicYesNo = new Dictionary<string, string>();

			try
			{
				if (!string.IsNullOrEmpty(ftxtForYesNo) && ftxtForYesNo.Contains(","))
				{
					List<string> yesNoOptions = ftxtForYesNo.Split(Convert.ToChar(",")).ToList();
                    // Because the caller has checked for a comma, index 1 exists. With "Ja,Nein",
                    // "Yes" maps to "Ja" and "No" maps to "Nein", and the words are trimmed later.
                    dicYesNo.Add("Yes", yesNoOptions[0]);
                    dicYesNo.Add("No", yesNoOptions[1]);
				}
			}
			catch (Exception)
			{
			}

			return dicYesNo;
		}

		/// <summary>
		/// Returns true only for plain fields. For -STATEMENT and -LIST fields it returns false but
		/// still passes the text out through strReplaceCandidate, which DoReplace uses because it
		/// checks the string rather than the flag.
		/// </summary>
		private bool GetFtxtFromField(IFpExportField fld, bool toUpper, ref string strReplaceCandidate, ref bool isVersionedText)
		{
			bool isdone = false;

			string strReplacement = "";
			isVersionedText = false;

			try
			{
				strReplacement = fld.TextValueFormatted;

				string _TypeDescName = fld.DefTypeDesc + " " + fld.DefName + ":";

				if (fld.DefTypeDesc.ToLower().Equals("yesno"))
				{
					Dictionary<string, string> dicYesNo = GetYesNoOptionsOtherLanguage(_ftxtForYesNo);

					if (dicYesNo != null && dicYesNo.Any())
					{
						// Only an exact "Yes" or "No" is translated; any other value passes
						// through unchanged.
						strReplacement = dicYesNo.ContainsKey(strReplacement) ? dicYesNo[strReplacement].Trim() : strReplacement;
					}
				}

				if (fld.AltFieldName.ToUpper().EndsWith("-STATEMENT"))
				{
					//INFO: text with CrLf is replaced later with paragraphs
					strReplacement = strReplacement.Replace(Environment.NewLine, ControlChar.Lf);
					strReplacement = strReplacement.Replace(ControlChar.Lf, ControlChar.CrLf).Trim();
					isVersionedText = true;
				}
				else if (fld.AltFieldName.ToUpper().EndsWith("-LIST"))
				{
					//INFO: text with CrLf is replaced later with paragraphs
					strReplacement = strReplacement.Replace(Environment.NewLine, ControlChar.Lf);
					strReplacement = strReplacement.Replace(ControlChar.Lf, ControlChar.CrLf).Trim();
                }
                else
                {
                    //INFO: all text is replaced later with one paragraph
                    strReplacement = strReplacement.Replace(Environment.NewLine, "").Trim();
                    isdone = true;
                }
			}
			catch (Exception)
			{
			}
			finally
			{
				if (!string.IsNullOrEmpty(strReplacement))
				{
					if (toUpper == true)
					{
						// CTXT upper-cases the result after the Yes/No translation.
						strReplacement = strReplacement.ToUpper();
					}

					//INFO: copy across
					strReplaceCandidate = strReplacement;
				}
			}

			return isdone;
		}

		/// <summary>
		/// Returns "OK" on success or the exception message on failure. The longer side is set to
		/// the requested size and the other side is scaled to keep the aspect ratio. For example, a
		/// 400x800 image with size 100 is portrait, so its height is 100 and its width 50.
		/// </summary>
		private string InsertImage(ReplacingArgs e, Image image, double dblImageDimension)
		{
			try
			{
				if (dblImageDimension < 1)
				{
					dblImageDimension = 50;
				}

				double imgIntendedWidth = DEFAULT_IMAGE_DIMENSION;
				double imgIntendedHeight = DEFAULT_IMAGE_DIMENSION;

				if (IsPortrait(image) == true)
				{
					imgIntendedHeight = dblImageDimension;
					imgIntendedWidth = (double)image.Width / image.Height * imgIntendedHeight;
				}
				else
				{
					imgIntendedWidth = dblImageDimension;
					imgIntendedHeight = (double)image.Height / image.Width * imgIntendedWidth;
				}

				// The image is inserted where the match is, followed by a paragraph break, and the
				// match text itself is left for DoReplace to overwrite.
				_docBuilder.MoveTo(e.MatchNode);

				_docBuilder.InsertImage(image,  imgIntendedWidth,  imgIntendedHeight);

				_docBuilder.Writeln();

				return "OK";
			}
			catch (Exception ex)
			{
				return ex.Message;
			}
		}

		private bool IsPortrait(System.Drawing.Image image)
		{
			return image.Height > image.Width;
		}

		/// <summary>
		/// Imports every body node of every section of srcDoc with its own formatting and places
		/// the nodes, in order, directly after insertAfterNode.
		/// </summary>
		private static void InsertDocument(Node insertAfterNode, Document srcDoc)
		{
			// Make sure that the node is either a pargraph or table.
			if ((insertAfterNode.NodeType != NodeType.Paragraph) & (insertAfterNode.NodeType != NodeType.Table))
				throw new ArgumentException("The destination node should be either a paragraph or table.");

			// Vars for the insert location.
			CompositeNode dstStory = insertAfterNode.ParentNode;

			// The import mode is KeepSourceFormatting.
			NodeImporter importer = new NodeImporter(srcDoc, insertAfterNode.Document, ImportFormatMode.KeepSourceFormatting);

			//=================================================================
			// Join the source document body stories into one story using this
			//=================================================================
			foreach (Section srcSection in srcDoc.Sections)
			{
				foreach (Node srcNode in srcSection.Body)
				{
					// Skip the empty last paragraph of a section.
					if (srcNode.NodeType == NodeType.Paragraph)
					{
						Paragraph Para = (Paragraph)srcNode;
						// An empty paragraph that ends a section would add a blank line at each
						// join, so it is skipped.
						if (Para.IsEndOfSection && !Para.HasChildNodes)
						{
							continue;
						}
					}

					Node newNode = importer.ImportNode(srcNode, true);

					// Insert the node after the reference node then move the reference node forward.
					dstStory.InsertAfter(newNode, insertAfterNode);
					// Moving the reference forward keeps the imported nodes in source order rather
					// than reversing them.
					insertAfterNode = newNode;
				}
			}
		}

		private string[] ParsePlaceholder(string placeholder)
		{
			// Only the delimiters are removed; an empty part between two bars stays as an empty
			// string in the array.
			placeholder = placeholder.Replace("{!", "");
			placeholder = placeholder.Replace("!}", "");

			char[] characters = { '|' };

			return placeholder.Split(characters);
		}
		/// <summary>
		/// Case-insensitive and returns the first field in list order that matches. A repeating
		/// field also matches its name with the index appended, so field "PHOTO" with
		/// RepeatingIndex 2 matches "PHOTO2".
		/// </summary>
		private IFpExportField GetField(string strAltFieldName)
		{
			if (_frm == null || _frm.ExportableFields == null || _frm.ExportableFields.Count == 0)
			{
				return null;
			}

			//INFO: need to handle repeating marker
			for (int i = 0; i <= _frm.ExportableFields.Count - 1; i++)
			{
                IFpExportField objFld = _frm.ExportableFields[i];
				if (objFld.AltFieldName.ToUpper() == strAltFieldName.ToUpper())
				{
					return objFld;
				}
				else if ((objFld.AltFieldName + objFld.RepeatingIndex.ToString()).ToUpper() == strAltFieldName.ToUpper())
				{
					return objFld;
				}
			}

			return null;
		}
	}
}
