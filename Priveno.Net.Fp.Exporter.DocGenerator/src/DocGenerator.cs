/*
 * Builds a Word document by loading template files with Aspose.Words and filling their {!...!}
 * placeholders from a form's data. CreateDocument opens the main template and runs EditDocument,
 * which hands each placeholder match to a ReplaceEvaluator. When GetStartForm yields a related
 * form and start and middle template names are given, a start document and one filled middle
 * template per related form are built first and the main document is appended after them. All
 * overloads end in the fourteen-parameter CreateDocument. Once every form has been applied,
 * section breaks are made continuous, leftover placeholders are handed to ReplaceEvaluatorUnused,
 * and empty paragraphs may be removed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Aspose.Words;
using Aspose.Words.Replacing;

namespace Priveno.Net.Fp.Exporter
{
    /// <summary>
    /// Keeps no state between calls except the subscribers to RaiseWriteLogEvent, so one instance
    /// can produce several documents in turn.
    /// </summary>
    public class DocGenerator
    {
        /// <summary>
        /// Carries log entries from each ReplaceEvaluator created in EditDocument, re-raised with
        /// this generator as sender.
        /// </summary>
        public event EventHandler<WriteLogEventArgs> RaiseWriteLogEvent;
        public delegate void WriteLogEventHandler(object sender, WriteLogEventArgs e);

        /// <summary>
        /// Forwards with no start or middle templates, a null transcriber, and empty yes/no text
        /// and subform suffix.
        /// </summary>
        [Obsolete("Use overload which includes the audio transcriber (which may be null)")]
        public Document CreateDocument(IFpExportResources exportResources,
            IFpExportForm frmExport, string docTemplate, string docTemplateFolderPath, bool removeEmptyParagraphs,
            bool exportAbandonedSubforms, bool isASubForm)
        {
            return CreateDocument(exportResources, frmExport, docTemplate, docTemplateFolderPath, null, null, null, null,
                removeEmptyParagraphs, exportAbandonedSubforms, null, "", "", isASubForm);
        }

        /// <summary>
        /// Same as the full overload but without the start and middle template chain.
        /// </summary>
        public Document CreateDocument(IFpExportResources exportResources,
            IFpExportForm frmExport, string docTemplate, string docTemplateFolderPath, bool removeEmptyParagraphs,
            bool exportAbandonedSubforms, IFpTranscriber transcriber, string ftxtForYesNo, string subformTemplateSuffix, bool isASubForm)
        {
            return CreateDocument(exportResources, frmExport, docTemplate, docTemplateFolderPath, null, null, null, null,
                removeEmptyParagraphs,
                exportAbandonedSubforms, transcriber, ftxtForYesNo, subformTemplateSuffix, isASubForm);
        }


        /// <summary>
        /// Forwards with a null transcriber, empty yes/no text and suffix, and isASubForm false, so
        /// the suffix is never applied.
        /// </summary>
        [Obsolete("Use more recent overload with additional audio transcriber parameter (which may be null)")]
        public Document CreateDocument(IFpExportResources exportResources,
            IFpExportForm frmExport, string docTemplate, string docTemplateFolderPath, string docTemplateStart,
            string docTemplateMiddle, string startTaskAltFormName, string middleTasksAltFormName, bool removeEmptyParagraphs,
            bool exportAbandonedSubForms)
        {
            return CreateDocument(exportResources, frmExport, docTemplate, docTemplateFolderPath, docTemplateStart,
                docTemplateMiddle, startTaskAltFormName, middleTasksAltFormName,
                removeEmptyParagraphs, exportAbandonedSubForms, null, "", "", false);
        }

        /// <summary>
        /// Does the work for every overload; the returned Document is held only in memory and
        /// nothing is saved here.
        /// </summary>
        public Document CreateDocument(IFpExportResources exportResources,
            IFpExportForm frmExport, string docTemplateName, string docTemplateFolderPath, string docTemplateStart,
            string docTemplateMiddle, string startTaskAltFormName, string middleTasksAltFormName, bool removeEmptyParagraphs,
            bool exportAbandonedSubForms, IFpTranscriber transcriber, string ftxtForYesNo, string subformTemplateSuffix, bool isASubForm)
        {
            // The license is applied on every call, before any Document is created.
            Aspose.Words.License licence = new Aspose.Words.License();
            licence.SetLicense("Aspose.Words.lic");
            string docTemplate = docTemplateName;
            if (isASubForm)
            {
                // The suffix is joined with a hyphen only for subforms with a non-empty suffix,
                // e.g. "Report" with suffix "A" becomes "Report-A", which OpenDocument then
                // resolves with its extension list.
                if (!string.IsNullOrEmpty(subformTemplateSuffix))
                {
                    docTemplate = docTemplate + "-" + subformTemplateSuffix;
                }
            }

            if (frmExport == null)
                throw new NullReferenceException("Form is null");

            IFpExportForm endForm = null;
            List<IFpExportFormSummary> middleFormSummaries = null;
            Document doc1 = null;
            Document doc2 = null;
            Document doc = null;

            endForm = GetStartForm(exportResources, frmExport, startTaskAltFormName);
            if (endForm != null) { middleFormSummaries = GetMiddleFormSummaries(exportResources, frmExport, middleTasksAltFormName); }

            // The start and middle chain needs a start form and both template names; otherwise
            // doc1 stays null and only the main template is used.
            if (endForm != null && !string.IsNullOrEmpty(docTemplateStart) && !string.IsNullOrEmpty(docTemplateMiddle))
            {
                doc1 = OpenDocument(docTemplateFolderPath, docTemplateStart);
                // Both passes run on the same document in sequence, the start form first and then
                // the export form.
                EditDocument(exportResources, doc1, endForm, docTemplateFolderPath, exportAbandonedSubForms, transcriber, ftxtForYesNo, subformTemplateSuffix);
                EditDocument(exportResources, doc1, frmExport, docTemplateFolderPath, exportAbandonedSubForms, transcriber, ftxtForYesNo, subformTemplateSuffix);
                if (middleFormSummaries != null && middleFormSummaries.Count > 0 && !string.IsNullOrEmpty(docTemplateMiddle) && !string.IsNullOrEmpty(middleTasksAltFormName))
                {
                    foreach (IFpExportFormSummary summary in middleFormSummaries)
                    {
                        // Each summary gets a fresh copy of the middle template, filled from its
                        // own form and then from the start and export forms, and appended to doc1
                        // in summary order.
                        IFpExportForm frm = exportResources.GetForm(summary.FormId, middleTasksAltFormName);
                        Document middleTemplate = OpenDocument(docTemplateFolderPath, docTemplateMiddle);
                        EditDocument(exportResources, middleTemplate, frm, docTemplateFolderPath, exportAbandonedSubForms, transcriber, ftxtForYesNo, subformTemplateSuffix);
                        EditDocument(exportResources, middleTemplate, endForm, docTemplateFolderPath, exportAbandonedSubForms, transcriber, ftxtForYesNo, subformTemplateSuffix);
                        EditDocument(exportResources, middleTemplate, frmExport, docTemplateFolderPath, exportAbandonedSubForms, transcriber, ftxtForYesNo, subformTemplateSuffix);
                        doc1 = AppendDocument(doc1, middleTemplate);
                    }
                }
            }
            // The main template is always opened and filled with the export form, whether or not
            // the chain ran.
            doc2 = OpenDocument(docTemplateFolderPath, docTemplate);
            EditDocument(exportResources, doc2, frmExport, docTemplateFolderPath, exportAbandonedSubForms, transcriber, ftxtForYesNo, subformTemplateSuffix);
            // The start form's pass on the main template uses an empty subform suffix rather than
            // the caller's.
            if (endForm != null) { EditDocument(exportResources, doc2, endForm, docTemplateFolderPath, exportAbandonedSubForms, transcriber, ftxtForYesNo, ""); }

            // When a chain was built, the main document follows it; doc1 is modified in place.
            if (doc1 != null) { doc = AppendDocument(doc1, doc2); }
            else { doc = doc2; }

            // Leftover placeholders are handled only after every form pass, since an earlier
            // removal would drop placeholders a later pass could still fill; empty-paragraph
            // removal comes last so it sees the cleaned result.
            RemovePageBreaksFromSections(doc);
            RemoveUnusedPlaceholders(doc);
            if (removeEmptyParagraphs) { RemoveEmptyParagraphs(doc); }

            return doc;
        }

        /// <summary>
        /// Kept for older callers; forwards with a null transcriber.
        /// </summary>
        [Obsolete("Use new overload which can accept an audio transcriber (which may be null)")]
        private void EditDocument(IFpExportResources exportResources, Document doc, IFpExportForm frm, string templateFolderPath, bool exportAbandonedSubForms, string ftxtForYesNo, string subformTemplateSuffix)
        {
            EditDocument(exportResources, doc, frm, templateFolderPath, exportAbandonedSubForms, null, ftxtForYesNo, subformTemplateSuffix);
        }

        /// <summary>
        /// Each call is one full find-and-replace pass over the whole document, so calling it with
        /// several forms lets each form fill its own placeholders.
        /// </summary>
        private void EditDocument(IFpExportResources exportResources, Document doc, IFpExportForm frm, string templateFolderPath, bool exportAbandonedSubForms, IFpTranscriber transcriber, string ftxtForYesNo, string subformTemplateSuffix)
        {
            try
            {
                // A new DocumentBuilder bound to this document is given to the evaluator for each
                // pass.
                ReplaceEvaluator replaceEvaluator = new ReplaceEvaluator(new DocumentBuilder(doc), frm, exportResources, templateFolderPath, exportAbandonedSubForms, transcriber, ftxtForYesNo, subformTemplateSuffix);
                replaceEvaluator.RaiseWriteLogEvent += OnManageMessage;
                FindReplaceOptions options = new FindReplaceOptions();
                // Matches are visited from the end of the document towards the start, so content
                // the callback inserts does not shift matches not yet visited.
                options.Direction = FindReplaceDirection.Backward;
                options.ReplacingCallback = replaceEvaluator;
                // The lazy group stops at the first "!}", so "{!A!} and {!B!}" gives two matches,
                // "A" and "B", rather than one spanning both; the callback decides what each match
                // becomes.
                doc.Range.Replace(new Regex(@"{!(.*?)!}"), "", options);
            }
            catch (Exception ex)
            {
                // Any failure is rethrown with the form id in front of the original message.
                throw new Exception("Unable to edit document for form " + frm.FormId + ": " + ex.Message);
            }
        }

        private void OnManageMessage(object sender, WriteLogEventArgs e)
        {
            // Copying the event to a local before the null check keeps a subscriber that
            // unsubscribes between check and call from causing a null invocation.
            EventHandler<WriteLogEventArgs> RaiseMessageHandler = RaiseWriteLogEvent;
            if (RaiseMessageHandler != null) RaiseMessageHandler(this, e);
        }

        private void ManageMessage(string strmessage)
        {
            // Builds a Debug entry tagged with a ReplaceEvaluator source name and 0, raised with
            // this generator as sender.
            WriteLogEventArgs myLogEventArgs = new WriteLogEventArgs(strmessage, EntryType.Debug, "ReplaceEvaluator.ManageMessage", 0);
            EventHandler<WriteLogEventArgs> RaiseMessageHandler = RaiseWriteLogEvent;
            if (RaiseMessageHandler != null) RaiseMessageHandler(this, myLogEventArgs);
        }

        private Document OpenDocument(string templateFolderPath, string documentFilename)
        {
            Document doc = null;
            string path = "";
            try
            {
                // A name with an extension is combined directly and not checked for existence; a
                // missing file then fails inside the Document constructor.
                if (Path.HasExtension(documentFilename))
                {
                    path = Path.Combine(templateFolderPath, documentFilename);
                }
                else
                {
                    // Extensions are tried in this order and the first existing file wins, so with
                    // "Report.doc" and "Report.dotx" both present, "Report" opens "Report.doc".
                    string[] exts = new string[] { ".docx", ".doc", ".dotx", ".dot" };
                    foreach (string ext in exts)
                    {
                        string pathTry = Path.Combine(templateFolderPath, documentFilename + ext);
                        if (File.Exists(pathTry))
                        {
                            path = pathTry;
                            break;
                        }
                    }
                }
                if (!string.IsNullOrEmpty(path))
                {
                    doc = new Document(path);
                }
                else
                {
                    // This is caught by the catch below, so the caller sees it nested: "Unable to
                    // open template document [] exception [Cannot find template [...] [...]]",
                    // with an empty path.
                    throw new Exception("Cannot find template [" + templateFolderPath + "] [" + documentFilename + "]");
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Unable to open template document [" + path + "] exception [" + ex.Message + "]");
            }
            return doc;
        }

        private Document AppendDocument(Document doc, Document addDoc)
        {
            try
            {
                // Appends into doc itself and returns the same instance; styles with matching
                // names take the destination's definitions.
                doc.AppendDocument(addDoc, ImportFormatMode.UseDestinationStyles);
                return doc;
            }
            catch (Exception ex)
            {
                throw new Exception("Unable to append document: " + ex.Message);
            }
        }

        /// <summary>
        /// Copies every body block of srcDoc, in order, into the destination right after
        /// insertAfterNode, keeping the source formatting.
        /// </summary>
        private static void InsertDocument(Node insertAfterNode, Document srcDoc)
        {
            // helper method for appending subforms.
            // Make sure that the node is either a paragraph or table.
            if ((!insertAfterNode.NodeType.Equals(NodeType.Paragraph)) & (!insertAfterNode.NodeType.Equals(NodeType.Table)))
                throw new ArgumentException("The destination node should be either a paragraph or table.");

            // New nodes go into the same parent as the anchor, as its siblings.
            CompositeNode dstNode = insertAfterNode.ParentNode;
            NodeImporter importer = new NodeImporter(srcDoc, insertAfterNode.Document, ImportFormatMode.KeepSourceFormatting);

            // Loop through all sections in the source document.
            foreach (Section srcSection in srcDoc.Sections)
            {
                // Loop thorough all block level nodes (paragraphs and tables) in the body of the section.

                foreach (Node srcNode in srcSection.Body)
                {
                    // Let's skip the node if it is a last empty paragraph in a section.
                    if (srcNode.NodeType.Equals(NodeType.Paragraph))
                    {
                        // A section's final paragraph with no children is the empty end marker,
                        // and copying it would add a blank line per section.
                        Paragraph para = (Paragraph)srcNode;
                        if (para.IsEndOfSection && !para.HasChildNodes)
                            continue;
                    }

                    // This creates a clone of the node, suitable for insertion into the destination document.

                    Node newNode = importer.ImportNode(srcNode, true);
                    dstNode.InsertAfter(newNode, insertAfterNode);
                    // Moving the anchor to the node just inserted keeps the source order;
                    // inserting each after the original anchor would reverse it.
                    insertAfterNode = newNode;
                }
            }
        }

        private void RemovePageBreaksFromSections(Document doc)
        {
            // work around - need to remove page breaks between doc1 and doc2

            foreach (Section sect in doc.Sections)
            {
                // Applies to every section, including those brought in by AppendDocument, so
                // appended content no longer starts on a new page.
                sect.PageSetup.SectionStart = SectionStart.Continuous;
            }
        }

        private void RemoveUnusedPlaceholders(Document doc)
        {
            // Runs after every form pass, so any {!...!} still present was filled by no form.
            ReplaceEvaluatorUnused replaceUnusedEvaluator = new ReplaceEvaluatorUnused(new DocumentBuilder(doc));
            FindReplaceOptions BlankOptions = new FindReplaceOptions();
            BlankOptions.Direction = FindReplaceDirection.Backward;
            BlankOptions.ReplacingCallback = replaceUnusedEvaluator;

            // The optional prefix pulls one preceding space or ", " into the match, e.g. in
            // "Smith, {!Title!}" the match is ", {!Title!}", so the separator goes with the
            // placeholder.
            string beforeKeyword = @"( |, |)";  // space or spaceCommaSpace
            string afterKeyword = "";
            doc.Range.Replace(new Regex(beforeKeyword + "{!(.*?)!}" + afterKeyword), "", BlankOptions);
        }

        private void RemoveEmptyParagraphs(Document doc)
        {
            // ToArray snapshots the paragraphs first, so removing them does not disturb the
            // collection being looped over.
            foreach (var paragraph in doc.GetChildNodes(NodeType.Paragraph, true).ToArray()) // not all NodeType.Paragraph nodes are of type Aspose.Words.Paragraph
            {
                if (IsEmptyParagraph(paragraph))
                    paragraph.Remove();
            }
        }

        /// <summary>
        /// Returns false for any node that is neither a childless Paragraph nor a non-Paragraph
        /// whose text is empty or just a line break.
        /// </summary>
        private bool IsEmptyParagraph(Node paragraph)
        {
            bool isEmptyResult = false;
            string paraAsText = "";

            // The exact type is compared, so only plain Paragraph instances take this branch;
            // other node kinds fall to the text test.
            if (paragraph.GetType() == typeof(Paragraph))
            {
                try
                {
                    Paragraph para = (Paragraph)paragraph;
                    paraAsText = para.ToString(SaveFormat.Text);
                    // A Paragraph counts as empty only with no child nodes at all; one holding
                    // just spaces or an empty run is kept.
                    if (para.HasChildNodes == false)
                    {
                        isEmptyResult = true;
                    }
                }
                catch (Exception)
                {
                    // do nothing
                }
            }
            else // use standard ToString Text
            {
                paraAsText = paragraph.ToString(SaveFormat.Text);

                // For non-Paragraph nodes the text export decides: empty text or a lone "\r\n"
                // counts as empty.
                if (String.IsNullOrEmpty(paraAsText) || paraAsText.ToLower().Equals("\r\n")) // also remove paragraphs holding only (cr-lf)
                {
                    isEmptyResult = true;
                }
            }

            return isEmptyResult;
        }

        /// <summary>
        /// The endForm parameter is the export form; the result is fetched by its cloned-from id
        /// under startAltFormName.
        /// </summary>
        private IFpExportForm GetStartForm(IFpExportResources exportResources,
                                          IFpExportForm endForm, string startAltFormName)
        {
            decimal endClonedFromID = GetClonedFromId(endForm);
            // Zero means no related form; callers treat the null result as "no start and middle
            // chain".
            if (endClonedFromID == 0)
                return null;
            IFpExportForm startForm = exportResources.GetForm(endClonedFromID, startAltFormName);
            return startForm;
        }
        private List<IFpExportFormSummary> GetMiddleFormSummaries(
            IFpExportResources exportResources,
            IFpExportForm frmEnd, string altFormName)
        {
            decimal endClonedFromID = GetClonedFromId(frmEnd);
            if (endClonedFromID == 0)
                return null;
            // Passes the export form's own id along with the shared cloned-from id and the
            // alternate form name.
            List<IFpExportFormSummary> lstSummaries =
                exportResources.FormSummariesByClonedFromId(endClonedFromID,
                    frmEnd.FormId, altFormName);
            return lstSummaries;
        }
        private decimal GetClonedFromId(IFpExportForm frm)
        {
            return 0;
        }

    }
}
