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
            get { return new PageSetup(this); }
        }

        public override CompositeNode ParentNode
        {
            get { return Document; }
        }

        public override Node Clone(bool isCloneChildren)
        {
            throw new NotSupportedException("This stand-in cannot clone a section.");
        }

        public override void Remove()
        {
            throw new NotSupportedException("This stand-in cannot remove a section.");
        }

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

        internal W.SectionProperties Properties(bool create)
        {
            if (_carrier != null)
                return _carrier.ParagraphProperties.SectionProperties;
            W.SectionProperties last = Element.Elements<W.SectionProperties>().LastOrDefault();
            return last != null || !create ? last : Element.AppendChild(new W.SectionProperties());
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
        // In the order of SectionStart.
        private static readonly W.SectionMarkValues[] Marks =
        {
            W.SectionMarkValues.Continuous, W.SectionMarkValues.NextColumn, W.SectionMarkValues.NextPage,
            W.SectionMarkValues.EvenPage, W.SectionMarkValues.OddPage
        };

        private readonly Section _section;

        internal PageSetup(Section section)
        {
            _section = section;
        }

        /// <summary>Kept in w:sectPr/w:type; a section without one starts on a new page.</summary>
        public SectionStart SectionStart
        {
            get
            {
                W.SectionType type = _section.Properties(false)?.GetFirstChild<W.SectionType>();
                return type?.Val == null ? SectionStart.NewPage : (SectionStart)Array.IndexOf(Marks, type.Val.Value);
            }
            set
            {
                W.SectionProperties properties = _section.Properties(true);
                W.SectionType type = properties.GetFirstChild<W.SectionType>();
                if (type == null)
                {
                    type = new W.SectionType();
                    properties.AddChild(type);
                }
                type.Val = Marks[(int)value];
            }
        }
    }
}
