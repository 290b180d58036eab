// Stand-in for Aspose.Words (paid licence, not available here): only the members this project calls, on DocumentFormat.OpenXml.
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    public class NodeImporter
    {
        private readonly DocumentBase _srcDoc;
        private readonly Importer _importer;

        public NodeImporter(DocumentBase srcDoc, DocumentBase dstDoc, ImportFormatMode importFormatMode)
        {
            _srcDoc = srcDoc;
            _importer = new Importer(srcDoc, dstDoc, importFormatMode);
        }

        /// <summary>A copy of a block or inline node, made ready for insertion into the destination.</summary>
        public Node ImportNode(Node srcNode, bool isImportChildren)
        {
            if (srcNode is Section || srcNode is Body || srcNode is DocumentBase)
                throw new NotSupportedException("This stand-in imports paragraphs, tables and inline nodes only.");
            OpenXmlElement copy = Node.CloneElement(srcNode.Element, isImportChildren);
            return Node.Wrap(_importer.Destination, _importer.Import(copy, _srcDoc.PartOf(srcNode.Element)));
        }
    }

    /// <summary>
    /// Carries over what copied elements refer to outside themselves: related parts (images,
    /// headers, ...) and links, styles and list definitions.
    /// </summary>
    internal class Importer
    {
        private const string RelationshipNs = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        private const string WordNs = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";

        private readonly DocumentBase _src;
        private readonly ImportFormatMode _mode;
        private readonly Dictionary<string, string> _relationships = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _styles = new Dictionary<string, string>();
        private readonly Dictionary<int, int> _numbering = new Dictionary<int, int>();

        internal Importer(DocumentBase src, DocumentBase dst, ImportFormatMode mode)
        {
            _src = src;
            Destination = dst;
            _mode = mode;
        }

        internal DocumentBase Destination { get; }

        internal OpenXmlElement Import(OpenXmlElement copy, OpenXmlPart srcPart)
        {
            if (_src == Destination)
                return copy;
            OpenXmlPart dstPart = Destination.Package.MainDocumentPart;
            foreach (OpenXmlElement element in new[] { copy }.Concat(copy.Descendants()).ToList())
            {
                foreach (OpenXmlAttribute attribute in element.GetAttributes().Where(a => a.NamespaceUri == RelationshipNs).ToList())
                {
                    string id = MapRelationship(attribute.Value, srcPart, dstPart);
                    element.SetAttribute(new OpenXmlAttribute(attribute.Prefix, attribute.LocalName, attribute.NamespaceUri, id));
                }
            }
            MapStyles(copy);
            MapNumbering(copy);
            return copy;
        }

        private string MapRelationship(string id, OpenXmlPart srcPart, OpenXmlPart dstPart)
        {
            string key = srcPart.Uri + "#" + id;
            if (_relationships.TryGetValue(key, out string mapped))
                return mapped;
            OpenXmlPart related = srcPart.Parts.FirstOrDefault(p => p.RelationshipId == id).OpenXmlPart;
            HyperlinkRelationship link = srcPart.HyperlinkRelationships.FirstOrDefault(r => r.Id == id);
            ExternalRelationship external = srcPart.ExternalRelationships.FirstOrDefault(r => r.Id == id);
            if (related != null)
                mapped = dstPart.GetIdOfPart(dstPart.AddPart(related));
            else if (link != null)
                mapped = dstPart.AddHyperlinkRelationship(link.Uri, link.IsExternal).Id;
            else if (external != null)
                mapped = dstPart.AddExternalRelationship(external.RelationshipType, external.Uri).Id;
            else
                mapped = id;
            _relationships[key] = mapped;
            return mapped;
        }

        /// <summary>Style references (w:pStyle, w:rStyle, w:tblStyle and, in styles, w:basedOn, w:next, w:link).</summary>
        private void MapStyles(OpenXmlElement copy)
        {
            foreach (OpenXmlElement element in copy.Descendants().ToList())
            {
                if (element is W.ParagraphStyleId || element is W.RunStyle || element is W.TableStyle
                    || element is W.BasedOn || element is W.NextParagraphStyle || element is W.LinkedStyle)
                {
                    string id = element.GetAttribute("val", WordNs).Value;
                    if (!string.IsNullOrEmpty(id))
                        element.SetAttribute(new OpenXmlAttribute("w", "val", WordNs, MapStyle(id)));
                }
            }
        }

        /// <summary>
        /// A style missing in the destination is copied. A style of the same id is used as it is
        /// with UseDestinationStyles; with KeepSourceFormatting a differing one is copied under a new id.
        /// </summary>
        private string MapStyle(string id)
        {
            if (_styles.TryGetValue(id, out string mapped))
                return mapped;
            _styles[id] = id;
            W.Style src = _src.Package.MainDocumentPart.StyleDefinitionsPart?.Styles?.Elements<W.Style>().FirstOrDefault(s => s.StyleId?.Value == id);
            if (src == null)
                return id;
            MainDocumentPart main = Destination.Package.MainDocumentPart;
            StyleDefinitionsPart stylesPart = main.StyleDefinitionsPart ?? main.AddNewPart<StyleDefinitionsPart>();
            if (stylesPart.Styles == null)
                stylesPart.Styles = new W.Styles();
            W.Styles styles = stylesPart.Styles;
            W.Style dst = styles.Elements<W.Style>().FirstOrDefault(s => s.StyleId?.Value == id);
            if (dst != null && (_mode == ImportFormatMode.UseDestinationStyles || dst.OuterXml == src.OuterXml))
                return id;

            W.Style copy = (W.Style)src.CloneNode(true);
            copy.Default = null;
            if (dst != null)
            {
                int n = 0;
                do
                {
                    mapped = id + "_" + n++;
                }
                while (styles.Elements<W.Style>().Any(s => s.StyleId?.Value == mapped));
                _styles[id] = mapped;
                copy.StyleId = mapped;
                copy.StyleName = new W.StyleName { Val = (src.StyleName?.Val?.Value ?? id) + "_" + (n - 1) };
            }
            styles.AppendChild(copy);
            MapStyles(copy);
            MapNumbering(copy);
            return _styles[id];
        }

        /// <summary>Each list used gets its own copy of its w:num and w:abstractNum under new ids.</summary>
        private void MapNumbering(OpenXmlElement copy)
        {
            foreach (W.NumberingId numberingId in copy.Descendants<W.NumberingId>().ToList())
            {
                if (numberingId.Val != null && numberingId.Val.Value != 0)
                    numberingId.Val = MapList(numberingId.Val.Value);
            }
        }

        private int MapList(int id)
        {
            if (_numbering.TryGetValue(id, out int mapped))
                return mapped;
            W.Numbering src = _src.Package.MainDocumentPart.NumberingDefinitionsPart?.Numbering;
            W.NumberingInstance num = src?.Elements<W.NumberingInstance>().FirstOrDefault(n => n.NumberID?.Value == id);
            if (num == null)
                return id;
            W.AbstractNum abstractNum = src.Elements<W.AbstractNum>().FirstOrDefault(a => a.AbstractNumberId?.Value == num.AbstractNumId?.Val?.Value);
            MainDocumentPart main = Destination.Package.MainDocumentPart;
            NumberingDefinitionsPart part = main.NumberingDefinitionsPart ?? main.AddNewPart<NumberingDefinitionsPart>();
            if (part.Numbering == null)
                part.Numbering = new W.Numbering();
            W.Numbering dst = part.Numbering;

            int newAbstractId = dst.Elements<W.AbstractNum>().Select(a => a.AbstractNumberId?.Value ?? 0).DefaultIfEmpty(-1).Max() + 1;
            mapped = dst.Elements<W.NumberingInstance>().Select(n => n.NumberID?.Value ?? 0).DefaultIfEmpty(0).Max() + 1;
            W.NumberingInstance numCopy = (W.NumberingInstance)num.CloneNode(true);
            numCopy.NumberID = mapped;
            if (abstractNum != null)
            {
                W.AbstractNum abstractCopy = (W.AbstractNum)abstractNum.CloneNode(true);
                abstractCopy.AbstractNumberId = newAbstractId;
                InsertAfterLast(dst, abstractCopy, typeof(W.NumberingPictureBullet), typeof(W.AbstractNum));
                numCopy.AbstractNumId = new W.AbstractNumId { Val = newAbstractId };
            }
            InsertAfterLast(dst, numCopy, typeof(W.NumberingPictureBullet), typeof(W.AbstractNum), typeof(W.NumberingInstance));
            _numbering[id] = mapped;
            return mapped;
        }

        /// <summary>Keeps the schema order of w:numbering: picture bullets, abstract lists, then lists.</summary>
        private static void InsertAfterLast(W.Numbering numbering, OpenXmlElement element, params Type[] predecessors)
        {
            OpenXmlElement last = numbering.ChildElements.LastOrDefault(e => predecessors.Contains(e.GetType()));
            if (last != null)
                last.InsertAfterSelf(element);
            else
                numbering.PrependChild(element);
        }
    }
}
