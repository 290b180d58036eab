// Stand-in for Aspose.Words (paid licence, not available here): only the members this project calls, on DocumentFormat.OpenXml.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    /// <summary>Text of runs and paragraphs, and splitting a run at a text offset.</summary>
    internal static class OpenXmlText
    {
        internal static int LengthOf(OpenXmlElement child)
        {
            return TextOf(child).Length;
        }

        internal static string TextOf(OpenXmlElement child)
        {
            if (child is W.Text text)
                return text.Text;
            if (child is W.TabChar)
                return "\t";
            if (child is W.Break || child is W.CarriageReturn)
                return "\v";
            return "";
        }

        internal static string RunText(W.Run run)
        {
            return string.Concat(run.ChildElements.Select(TextOf));
        }

        /// <summary>The runs of the paragraph itself, in order, not those of paragraphs nested in text boxes.</summary>
        internal static List<W.Run> RunsOf(W.Paragraph paragraph)
        {
            return paragraph.Descendants<W.Run>().Where(r => r.Ancestors<W.Paragraph>().First() == paragraph).ToList();
        }

        internal static string ParagraphText(W.Paragraph paragraph)
        {
            return string.Concat(RunsOf(paragraph).Select(RunText));
        }

        /// <summary>Tabs become w:tab and line or paragraph breaks (\r\n, \r, \n, \v) become w:br.</summary>
        internal static void SetRunText(W.Run run, string text)
        {
            foreach (OpenXmlElement child in run.ChildElements.Where(c => !(c is W.RunProperties)).ToList())
                child.Remove();
            StringBuilder pending = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\t' || c == '\r' || c == '\n' || c == '\v')
                {
                    AppendText(run, pending);
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                        i++;
                    run.AppendChild(c == '\t' ? (OpenXmlElement)new W.TabChar() : new W.Break());
                }
                else
                {
                    pending.Append(c);
                }
            }
            AppendText(run, pending);
        }

        /// <summary>
        /// Splits the run whose text spans the paragraph offset so that a new run starts there.
        /// Zero-width children (drawings, field chars, ...) exactly at the offset go to the new run
        /// when zeroWidthAfter is set, otherwise they stay in the first one.
        /// </summary>
        internal static void SplitAt(W.Paragraph paragraph, int offset, bool zeroWidthAfter)
        {
            int start = 0;
            foreach (W.Run run in RunsOf(paragraph))
            {
                int length = RunText(run).Length;
                if (start <= offset && offset <= start + length)
                    SplitRun(run, offset - start, zeroWidthAfter);
                start += length;
            }
        }

        private static void SplitRun(W.Run run, int offset, bool zeroWidthAfter)
        {
            List<OpenXmlElement> children = run.ChildElements.Where(c => !(c is W.RunProperties)).ToList();
            int pos = 0;
            int moveFrom = -1;
            W.Text straddling = null;
            for (int i = 0; i < children.Count && moveFrom < 0; i++)
            {
                int length = LengthOf(children[i]);
                if (pos < offset && offset < pos + length)
                {
                    straddling = (W.Text)children[i];
                    moveFrom = i + 1;
                }
                else if (pos > offset || (pos == offset && (length > 0 || zeroWidthAfter)))
                {
                    moveFrom = i;
                }
                pos += length;
            }
            if (moveFrom < 0 || (moveFrom == 0 && straddling == null))
                return;

            W.Run second = (W.Run)run.CloneNode(false);
            if (run.RunProperties != null)
                second.AppendChild(run.RunProperties.CloneNode(true));
            if (straddling != null)
            {
                int cut = offset - (pos - straddling.Text.Length);
                second.AppendChild(new W.Text(straddling.Text.Substring(cut)) { Space = SpaceProcessingModeValues.Preserve });
                straddling.Text = straddling.Text.Substring(0, cut);
                straddling.Space = SpaceProcessingModeValues.Preserve;
            }
            for (int i = moveFrom; i < children.Count; i++)
            {
                children[i].Remove();
                second.AppendChild(children[i]);
            }
            run.InsertAfterSelf(second);
        }

        /// <summary>True while the element is still inside a body, header or footer.</summary>
        internal static bool IsAttached(OpenXmlElement element)
        {
            return element.Ancestors().Any(a => a is W.Body || a is W.Header || a is W.Footer);
        }

        private static void AppendText(W.Run run, StringBuilder pending)
        {
            if (pending.Length == 0)
                return;
            run.AppendChild(new W.Text(pending.ToString()) { Space = SpaceProcessingModeValues.Preserve });
            pending.Clear();
        }
    }
}
