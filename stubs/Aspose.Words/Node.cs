// Stand-in for Aspose.Words (paid licence, not available here): only the members this project calls, on DocumentFormat.OpenXml.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    /// <summary>
    /// A node of the document tree. It wraps one OpenXml element, so every edit goes straight into
    /// the OpenXml document that Save writes.
    /// </summary>
    public abstract class Node
    {
        private readonly DocumentBase _doc;

        internal Node(DocumentBase doc, OpenXmlElement element)
        {
            _doc = doc;
            Element = element;
        }

        internal OpenXmlElement Element { get; }

        public abstract NodeType NodeType { get; }

        public DocumentBase Document
        {
            get { return _doc ?? (DocumentBase)this; }
        }

        public virtual CompositeNode ParentNode
        {
            get
            {
                OpenXmlElement parent = Element.Parent;
                if (parent is W.Body && Document is Document doc)
                    return doc.SectionOf(Element)?.Body;
                return parent == null || parent is W.Document ? null : (CompositeNode)Wrap(Document, parent);
            }
        }

        /// <summary>A clone belongs to the same document and has no parent. Section properties stay behind.</summary>
        public virtual Node Clone(bool isCloneChildren)
        {
            return Wrap(Document, CloneElement(Element, isCloneChildren));
        }

        public virtual void Remove()
        {
            if (Element.Parent != null)
                Element.Remove();
        }

        public string ToString(SaveFormat saveFormat)
        {
            // Only SaveFormat.Text is accepted here and any other format throws, whereas
            // Aspose.Words can also render a node as HTML and other formats.
            if (saveFormat != SaveFormat.Text)
                throw new NotSupportedException("This stand-in converts nodes to text only (SaveFormat.Text).");
            return GetNodeText();
        }

        internal virtual string GetNodeText()
        {
            return "";
        }

        internal static Node Wrap(DocumentBase doc, OpenXmlElement element)
        {
            return doc.NodeFor(element);
        }

        /// <summary>Property elements (w:pPr, w:rPr, ...) and proofing marks are not child nodes.</summary>
        internal static bool IsNotNode(OpenXmlElement element)
        {
            return IsProperties(element) || element is W.ProofError;
        }

        internal static bool IsProperties(OpenXmlElement element)
        {
            return element is W.ParagraphProperties || element is W.RunProperties || element is W.TableProperties
                || element is W.TableGrid || element is W.TableRowProperties || element is W.TableCellProperties
                || element is W.SectionProperties || element is W.TablePropertyExceptions;
        }

        /// <summary>A shallow clone keeps the formatting. Section properties of a paragraph are dropped.</summary>
        internal static OpenXmlElement CloneElement(OpenXmlElement element, bool deep)
        {
            OpenXmlElement copy = element.CloneNode(deep);
            if (!deep)
            {
                foreach (OpenXmlElement child in element.ChildElements.Where(IsProperties))
                    copy.AppendChild(child.CloneNode(true));
            }
            if (copy is W.Paragraph paragraph)
                paragraph.ParagraphProperties?.SectionProperties?.Remove();
            return copy;
        }
    }

    public abstract class CompositeNode : Node, IEnumerable<Node>
    {
        internal CompositeNode(DocumentBase doc, OpenXmlElement element)
            : base(doc, element)
        {
        }

        public NodeCollection ChildNodes
        {
            get { return new NodeCollection(this, null, false); }
        }

        public bool HasChildNodes
        {
            get { return Children().Any(); }
        }

        public NodeCollection GetChildNodes(NodeType nodeType, bool isDeep)
        {
            return new NodeCollection(this, nodeType, isDeep);
        }

        public Node InsertAfter(Node newChild, Node refChild)
        {
            PrepareInsert(newChild, refChild).InsertAfterSelf(newChild.Element);
            return newChild;
        }

        public Node InsertBefore(Node newChild, Node refChild)
        {
            PrepareInsert(newChild, refChild).InsertBeforeSelf(newChild.Element);
            return newChild;
        }

        public IEnumerator<Node> GetEnumerator()
        {
            return Children().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal virtual IEnumerable<Node> Children()
        {
            return Element.ChildElements.Where(e => !IsNotNode(e)).Select(e => Wrap(Document, e)).ToList();
        }

        internal void AppendChild(Node newChild)
        {
            CheckDocument(newChild);
            Detach(newChild.Element);
            if (Element.LastChild is W.SectionProperties)
                Element.LastChild.InsertBeforeSelf(newChild.Element);
            else
                Element.AppendChild(newChild.Element);
        }

        internal override string GetNodeText()
        {
            return string.Concat(Children().Select(c => c.GetNodeText()));
        }

        private OpenXmlElement PrepareInsert(Node newChild, Node refChild)
        {
            // A null refChild throws here, whereas Aspose.Words puts the new child first for
            // InsertAfter and last for InsertBefore.
            if (refChild == null)
                throw new ArgumentNullException(nameof(refChild));
            CheckDocument(newChild);
            Detach(newChild.Element);
            // Unlike Aspose.Words, this does not check that refChild is a child of this node, so
            // the new element lands beside refChild wherever that is.
            return refChild.Element;
        }

        private void CheckDocument(Node newChild)
        {
            if (newChild.Document != Document)
                throw new ArgumentException("The node was created from a different document than the one that created this node.");
        }

        private static void Detach(OpenXmlElement element)
        {
            if (element.Parent != null)
                element.Remove();
        }
    }

    /// <summary>A live view of the child (or descendant) nodes of one node.</summary>
    public class NodeCollection : IEnumerable<Node>
    {
        private readonly CompositeNode _container;
        private readonly NodeType? _nodeType;
        private readonly bool _isDeep;

        internal NodeCollection(CompositeNode container, NodeType? nodeType, bool isDeep)
        {
            _container = container;
            _nodeType = nodeType;
            _isDeep = isDeep;
        }

        public Node[] ToArray()
        {
            return Collect(_container).ToArray();
        }

        public void Add(Node node)
        {
            _container.AppendChild(node);
        }

        public void Clear()
        {
            foreach (Node node in ToArray())
                node.Remove();
        }

        public IEnumerator<Node> GetEnumerator()
        {
            return ((IEnumerable<Node>)ToArray()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private IEnumerable<Node> Collect(CompositeNode container)
        {
            foreach (Node child in container.Children())
            {
                if (_nodeType == null || child.NodeType == _nodeType)
                    yield return child;
                if (_isDeep && child is CompositeNode composite)
                {
                    foreach (Node node in Collect(composite))
                        yield return node;
                }
            }
        }
    }

    /// <summary>Any element without a class of its own here: a table, a row, a hyperlink, a bookmark, ...</summary>
    internal class ElementNode : CompositeNode
    {
        internal ElementNode(DocumentBase doc, OpenXmlElement element)
            : base(doc, element)
        {
        }

        public override NodeType NodeType
        {
            // Rows, cells, bookmarks and the rest report NodeType.Other here, whereas Aspose.Words
            // gives them their own node types, such as Row and Cell.
            get { return Element is W.Table ? NodeType.Table : NodeType.Other; }
        }
    }
}
