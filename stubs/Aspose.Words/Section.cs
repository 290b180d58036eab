// Stand-in for Aspose.Words (paid licence, not available here): only the members this project calls, on DocumentFormat.OpenXml.
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    /// <summary>
    /// A run of body blocks that ends with the paragraph whose w:pPr holds the section's w:sectPr,
    /// or, for the last section, with the end of the body (whose w:sectPr is a child of w:body).
    /// </summary>
    public class Section : CompositeNode
    {
        private readonly W.Paragraph _carrier;

        internal Section(Document doc, W.Paragraph carrier)
            : base(doc, doc.BodyElement)
        {
            _carrier = carrier;
        }

        public override NodeType NodeType
        {
            get { return NodeType.Section; }
        }

        public Body Body
        {
            get { return new Body(this); }
        }

        public PageSetup PageSetup
        {
            // A new PageSetup tied to nothing, so setting SectionStart leaves the document
            // unchanged, unlike Aspose.Words, where it sets the section's break type.
            get { return new PageSetup(); }
        }

        public override CompositeNode ParentNode
        {
            get { return Document; }
        }

        /// <summary>
        /// Throws, unlike Aspose.Words, which clones sections; Remove below throws too.
        /// </summary>
        public override Node Clone(bool isCloneChildren)
        {
            throw new NotSupportedException("This stand-in cannot clone a section.");
        }

        public override void Remove()
        {
            throw new NotSupportedException("This stand-in cannot remove a section.");
        }

        /// <summary>
        /// Only the Body, whereas an Aspose.Words section also holds its headers and footers.
        /// </summary>
        internal override IEnumerable<Node> Children()
        {
            return new Node[] { Body };
        }

        internal IEnumerable<OpenXmlElement> Blocks()
        {
            List<OpenXmlElement> blocks = new List<OpenXmlElement>();
            foreach (OpenXmlElement child in Element.ChildElements.Where(e => !(e is W.SectionProperties)))
            {
                blocks.Add(child);
                if (child is W.Paragraph p && p.ParagraphProperties?.SectionProperties != null)
                {
                    if (p == _carrier)
                        return blocks;
                    blocks.Clear();
                }
            }
            return _carrier == null ? blocks : new List<OpenXmlElement>();
        }
    }

    public class Body : CompositeNode
    {
        private readonly Section _section;

        internal Body(Section section)
            : base(section.Document, section.Element)
        {
            _section = section;
        }

        public override NodeType NodeType
        {
            get { return NodeType.Body; }
        }

        public override CompositeNode ParentNode
        {
            get { return _section; }
        }

        public override Node Clone(bool isCloneChildren)
        {
            throw new NotSupportedException("This stand-in cannot clone a body.");
        }

        public override void Remove()
        {
            throw new NotSupportedException("This stand-in cannot remove a body.");
        }

        internal override IEnumerable<Node> Children()
        {
            return _section.Blocks().Select(e => Wrap(Document, e)).ToList();
        }
    }

    public class PageSetup
    {
        public SectionStart SectionStart { get; set; }
    }
}
