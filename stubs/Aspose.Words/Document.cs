// Stand-in for Aspose.Words (paid licence, not available here): only the members this project calls, on DocumentFormat.OpenXml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    public abstract class DocumentBase : CompositeNode
    {
        private readonly ConditionalWeakTable<OpenXmlElement, Node> _nodes = new ConditionalWeakTable<OpenXmlElement, Node>();

        internal DocumentBase(WordprocessingDocument package)
            : base(null, package.MainDocumentPart.Document)
        {
            Package = package;
        }

        internal WordprocessingDocument Package { get; }

        internal W.Body BodyElement
        {
            get { return Package.MainDocumentPart.Document.Body; }
        }

        /// <summary>One wrapper per element, so the same element always gives the same node.</summary>
        internal Node NodeFor(OpenXmlElement element)
        {
            return _nodes.GetValue(element, e => e is W.Paragraph ? new Paragraph(this, e)
                : e is W.Run ? new Run(this, e) : (Node)new ElementNode(this, e));
        }

        internal void Register(Node node)
        {
            _nodes.Add(node.Element, node);
        }

        /// <summary>The part an element lives in; the main document part for elements not yet inserted.</summary>
        internal OpenXmlPart PartOf(OpenXmlElement element)
        {
            OpenXmlElement root = element;
            while (root.Parent != null)
                root = root.Parent;
            return (root as OpenXmlPartRootElement)?.OpenXmlPart ?? Package.MainDocumentPart;
        }

        /// <summary>The main body, then the headers and footers.</summary>
        internal IEnumerable<OpenXmlElement> StoryRoots()
        {
            MainDocumentPart main = Package.MainDocumentPart;
            yield return main.Document.Body;
            foreach (HeaderPart header in main.HeaderParts)
                yield return header.Header;
            foreach (FooterPart footer in main.FooterParts)
                yield return footer.Footer;
        }
    }

    /// <summary>A .docx held in memory. Loading never changes the file it was read from.</summary>
    public class Document : DocumentBase
    {
        public Document(string fileName)
            : base(Open(fileName))
        {
        }

        public override NodeType NodeType
        {
            get { return NodeType.Document; }
        }

        public IEnumerable<Section> Sections
        {
            get { return SectionList(); }
        }

        public Range Range
        {
            get { return new Range(this); }
        }

        public void AppendDocument(Document srcDoc, ImportFormatMode importFormatMode)
        {
            throw new NotSupportedException("This stand-in cannot append one document to another.");
        }

        public void Protect(ProtectionType type, string password)
        {
            throw new NotSupportedException("This stand-in cannot protect a document.");
        }

        /// <summary>Docx only; the stand-in renders no other format.</summary>
        public void Save(string fileName, SaveFormat saveFormat)
        {
            if (saveFormat != SaveFormat.Docx)
                throw new NotSupportedException("This stand-in cannot save as " + saveFormat + ".");
            SaveDocx(fileName);
        }

        internal override IEnumerable<Node> Children()
        {
            return SectionList();
        }

        internal void SaveDocx(string fileName)
        {
            // Word refuses a table cell, header or footer that does not end in a paragraph.
            foreach (W.TableCell cell in StoryRoots().SelectMany(r => r.Descendants<W.TableCell>()).ToList())
            {
                if (!(cell.ChildElements.LastOrDefault(e => !(e is W.TableCellProperties)) is W.Paragraph))
                    cell.AppendChild(new W.Paragraph());
            }
            foreach (OpenXmlElement story in StoryRoots().Skip(1))
            {
                if (!(story.LastChild is W.Paragraph || story.LastChild is W.Table))
                    story.AppendChild(new W.Paragraph());
            }
            using (FileStream stream = File.Create(fileName))
            using (Package.Clone(stream))
            {
            }
        }

        internal Section SectionOf(OpenXmlElement block)
        {
            return SectionList().FirstOrDefault(s => s.Blocks().Contains(block));
        }

        /// <summary>One section per paragraph carrying w:sectPr, then the last section of the body.</summary>
        private List<Section> SectionList()
        {
            List<Section> sections = BodyElement.Elements<W.Paragraph>()
                .Where(p => p.ParagraphProperties?.SectionProperties != null)
                .Select(p => new Section(this, p)).ToList();
            sections.Add(new Section(this, null));
            return sections;
        }

        private static WordprocessingDocument Open(string fileName)
        {
            byte[] bytes = File.ReadAllBytes(fileName);
            // Not a zip package: a binary .doc/.dot.
            if (bytes.Length < 2 || bytes[0] != 'P' || bytes[1] != 'K')
                throw new NotSupportedException("This stand-in reads .docx and .dotx only, not " + Path.GetFileName(fileName) + ".");
            MemoryStream stream = new MemoryStream();
            stream.Write(bytes, 0, bytes.Length);
            WordprocessingDocument package = WordprocessingDocument.Open(stream, true);
            if (package.DocumentType != WordprocessingDocumentType.Document)
                package.ChangeDocumentType(WordprocessingDocumentType.Document);
            return package;
        }
    }
}
