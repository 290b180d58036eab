// Stand-in for Aspose.Words (paid licence, not available here): only the members this project calls, on DocumentFormat.OpenXml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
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

        /// <summary>The sections of the source document are added after the last section of this one.</summary>
        public void AppendDocument(Document srcDoc, ImportFormatMode importFormatMode)
        {
            W.Body body = BodyElement;
            W.SectionProperties lastSection = body.Elements<W.SectionProperties>().LastOrDefault() ?? new W.SectionProperties();
            if (lastSection.Parent != null)
                lastSection.Remove();
            // Every section but the last keeps its properties in its last paragraph.
            W.Paragraph carrier = body.ChildElements.LastOrDefault(e => !(e is W.SectionProperties)) as W.Paragraph;
            if (carrier == null || carrier.ParagraphProperties?.SectionProperties != null)
                carrier = body.AppendChild(new W.Paragraph());
            if (carrier.ParagraphProperties == null)
                carrier.ParagraphProperties = new W.ParagraphProperties();
            carrier.ParagraphProperties.SectionProperties = lastSection;

            Importer importer = new Importer(srcDoc, this, importFormatMode);
            OpenXmlPart srcPart = srcDoc.Package.MainDocumentPart;
            foreach (OpenXmlElement element in srcDoc.BodyElement.ChildElements)
                body.AppendChild(importer.Import(element.CloneNode(true), srcPart));
        }

        /// <summary>
        /// Writes w:documentProtection into the settings, with the password hashed as ISO/IEC 29500
        /// describes (SHA-512, random salt, 100000 rounds).
        /// </summary>
        public void Protect(ProtectionType type, string password)
        {
            MainDocumentPart main = Package.MainDocumentPart;
            DocumentSettingsPart part = main.DocumentSettingsPart ?? main.AddNewPart<DocumentSettingsPart>();
            if (part.Settings == null)
                part.Settings = new W.Settings();
            foreach (W.DocumentProtection old in part.Settings.Elements<W.DocumentProtection>().ToList())
                old.Remove();
            W.DocumentProtection protection = new W.DocumentProtection
            {
                Edit = W.DocumentProtectionValues.ReadOnly,
                Enforcement = true
            };
            if (!string.IsNullOrEmpty(password))
            {
                const int spinCount = 100000;
                byte[] salt = new byte[16];
                using (RandomNumberGenerator random = RandomNumberGenerator.Create())
                    random.GetBytes(salt);
                using (SHA512 sha = SHA512.Create())
                {
                    byte[] hash = sha.ComputeHash(salt.Concat(Encoding.Unicode.GetBytes(password)).ToArray());
                    for (int i = 0; i < spinCount; i++)
                        hash = sha.ComputeHash(hash.Concat(BitConverter.GetBytes(i)).ToArray());
                    protection.AlgorithmName = "SHA-512";
                    protection.HashValue = Convert.ToBase64String(hash);
                    protection.SaltValue = Convert.ToBase64String(salt);
                    protection.SpinCount = spinCount;
                }
            }
            part.Settings.AddChild(protection);
        }

        /// <summary>Docx is written directly; Doc, Pdf and Tiff are handed to LibreOffice (and Ghostscript).</summary>
        public void Save(string fileName, SaveFormat saveFormat)
        {
            switch (saveFormat)
            {
                case SaveFormat.Docx:
                    SaveDocx(fileName);
                    break;
                case SaveFormat.Doc:
                case SaveFormat.Pdf:
                case SaveFormat.Tiff:
                    ExternalTools.Save(this, fileName, saveFormat);
                    break;
                default:
                    throw new NotSupportedException("This stand-in cannot save as " + saveFormat + ".");
            }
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
            // Not a zip package: a binary .doc/.dot, which LibreOffice turns into a .docx first.
            if (bytes.Length < 2 || bytes[0] != 'P' || bytes[1] != 'K')
                bytes = ExternalTools.ConvertToDocx(fileName);
            MemoryStream stream = new MemoryStream();
            stream.Write(bytes, 0, bytes.Length);
            WordprocessingDocument package = WordprocessingDocument.Open(stream, true);
            if (package.DocumentType != WordprocessingDocumentType.Document)
                package.ChangeDocumentType(WordprocessingDocumentType.Document);
            return package;
        }
    }
}
