// Stand-in for Aspose.Words (paid licence, not available here): only the members this project calls, on DocumentFormat.OpenXml.
using System.Linq;
using DocumentFormat.OpenXml;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    /// <summary>Wraps a w:p. Its child nodes are the content after w:pPr.</summary>
    public class Paragraph : CompositeNode
    {
        internal Paragraph(DocumentBase doc, OpenXmlElement element)
            : base(doc, element)
        {
        }

        public override NodeType NodeType
        {
            get { return NodeType.Paragraph; }
        }

        /// <summary>True for the paragraph that carries its section's properties, or the last block of the body.</summary>
        public bool IsEndOfSection
        {
            get
            {
                W.Paragraph p = (W.Paragraph)Element;
                if (!(p.Parent is W.Body))
                    return false;
                return p.ParagraphProperties?.SectionProperties != null || p.ElementsAfter().All(e => e is W.SectionProperties);
            }
        }

        /// <summary>True when the paragraph or its style chain has a numbering other than 0.</summary>
        public bool IsListItem
        {
            get
            {
                W.ParagraphProperties pPr = ((W.Paragraph)Element).ParagraphProperties;
                int? numId = pPr?.NumberingProperties?.NumberingId?.Val?.Value;
                string styleId = pPr?.ParagraphStyleId?.Val?.Value;
                W.Styles styles = Document.Package.MainDocumentPart.StyleDefinitionsPart?.Styles;
                for (int depth = 0; numId == null && styleId != null && styles != null && depth < 20; depth++)
                {
                    W.Style style = styles.Elements<W.Style>().FirstOrDefault(s => s.StyleId?.Value == styleId);
                    numId = style?.StyleParagraphProperties?.NumberingProperties?.NumberingId?.Val?.Value;
                    styleId = style?.BasedOn?.Val?.Value;
                }
                return numId.HasValue && numId.Value != 0;
            }
        }

        public ListFormat ListFormat
        {
            get { return new ListFormat(); }
        }

        /// <summary>
        /// Section properties are not lost with the paragraph: they move to the previous paragraph,
        /// or, when there is none to take them, the paragraph stays as an empty section end.
        /// </summary>
        public override void Remove()
        {
            W.Paragraph p = (W.Paragraph)Element;
            if (p.Parent is W.Body && p.ParagraphProperties?.SectionProperties != null)
            {
                if (p.PreviousSibling() is W.Paragraph previous && previous.ParagraphProperties?.SectionProperties == null)
                {
                    MoveSectionProperties(p, previous);
                }
                else
                {
                    foreach (OpenXmlElement child in p.ChildElements.Where(e => !(e is W.ParagraphProperties)).ToList())
                        child.Remove();
                    return;
                }
            }
            base.Remove();
        }

        internal override string GetNodeText()
        {
            return OpenXmlText.ParagraphText((W.Paragraph)Element) + ControlChar.CrLf;
        }

        internal static void MoveSectionProperties(W.Paragraph from, W.Paragraph to)
        {
            W.SectionProperties sectPr = from.ParagraphProperties?.SectionProperties;
            if (sectPr == null)
                return;
            sectPr.Remove();
            if (to.ParagraphProperties == null)
                to.ParagraphProperties = new W.ParagraphProperties();
            to.ParagraphProperties.SectionProperties = sectPr;
        }
    }

    /// <summary>Wraps a w:r. Its text is read from w:t, w:tab and w:br / w:cr (as "\v").</summary>
    public class Run : Node
    {
        public Run(DocumentBase doc, string text)
            : base(doc, new W.Run())
        {
            doc.Register(this);
            Text = text;
        }

        internal Run(DocumentBase doc, OpenXmlElement element)
            : base(doc, element)
        {
        }

        public override NodeType NodeType
        {
            get { return NodeType.Run; }
        }

        public string Text
        {
            get { return OpenXmlText.RunText((W.Run)Element); }
            set { OpenXmlText.SetRunText((W.Run)Element, value ?? ""); }
        }

        /// <summary>The enclosing w:p, also when the run sits in a hyperlink or another inline wrapper.</summary>
        public Paragraph ParentParagraph
        {
            get
            {
                W.Paragraph p = Element.Ancestors<W.Paragraph>().FirstOrDefault();
                return p == null ? null : (Paragraph)Wrap(Document, p);
            }
        }

        public override CompositeNode ParentNode
        {
            get { return (CompositeNode)ParentParagraph ?? base.ParentNode; }
        }

        internal override string GetNodeText()
        {
            return Text;
        }
    }

    /// <summary>Only read into a variable by the callers; list formatting stays in the paragraph's w:numPr.</summary>
    public class ListFormat
    {
        internal ListFormat()
        {
        }
    }
}
