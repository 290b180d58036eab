// Stand-in for Aspose.Words (paid licence, not available here): only the members this project calls, on DocumentFormat.OpenXml.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;

namespace Aspose.Words
{
    /// <summary>
    /// Inserts at a cursor: before an inline node (a run), or at the end of a paragraph.
    /// </summary>
    public class DocumentBuilder
    {
        private const string DrawingXml =
            "<w:drawing xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\""
            + " xmlns:wp=\"http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing\""
            + " xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\""
            + " xmlns:pic=\"http://schemas.openxmlformats.org/drawingml/2006/picture\""
            + " xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\">"
            + "<wp:inline distT=\"0\" distB=\"0\" distL=\"0\" distR=\"0\"><wp:extent cx=\"{0}\" cy=\"{1}\"/>"
            + "<wp:docPr id=\"{2}\" name=\"Picture {2}\"/><wp:cNvGraphicFramePr><a:graphicFrameLocks noChangeAspect=\"1\"/></wp:cNvGraphicFramePr>"
            + "<a:graphic><a:graphicData uri=\"http://schemas.openxmlformats.org/drawingml/2006/picture\"><pic:pic>"
            + "<pic:nvPicPr><pic:cNvPr id=\"0\" name=\"Picture {2}\"/><pic:cNvPicPr/></pic:nvPicPr>"
            + "<pic:blipFill><a:blip r:embed=\"{3}\"/><a:stretch><a:fillRect/></a:stretch></pic:blipFill>"
            + "<pic:spPr><a:xfrm><a:off x=\"0\" y=\"0\"/><a:ext cx=\"{0}\" cy=\"{1}\"/></a:xfrm><a:prstGeom prst=\"rect\"><a:avLst/></a:prstGeom></pic:spPr>"
            + "</pic:pic></a:graphicData></a:graphic></wp:inline></w:drawing>";

        private readonly Document _doc;
        private Node _cursor;

        public DocumentBuilder(Document doc)
        {
            _doc = doc;
        }

        public void MoveTo(Node node)
        {
            if (node.Document != _doc)
                throw new ArgumentException("The node belongs to another document.");
            _cursor = node;
        }

        /// <summary>Inserts the image inline at the cursor, sized in points.</summary>
        public void InsertImage(Image image, double width, double height)
        {
            // This method returns nothing here, whereas Aspose.Words returns the Shape it inserts.
            Node cursor = Cursor;
            bool jpeg = image.RawFormat.Equals(ImageFormat.Jpeg);
            bool gif = image.RawFormat.Equals(ImageFormat.Gif);
            OpenXmlPart part = _doc.PartOf(cursor.Element);
            ImagePart imagePart = part.AddNewPart<ImagePart>(jpeg ? "image/jpeg" : gif ? "image/gif" : "image/png", null);
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, jpeg ? ImageFormat.Jpeg : gif ? ImageFormat.Gif : ImageFormat.Png);
                stream.Position = 0;
                imagePart.FeedData(stream);
            }

            uint id = _doc.StoryRoots().SelectMany(r => r.Descendants<DW.DocProperties>())
                .Select(d => d.Id?.Value ?? 0u).DefaultIfEmpty(0u).Max() + 1;
            W.Run run = new W.Run();
            if (cursor.Element is W.Run current && current.RunProperties != null)
                run.AppendChild(current.RunProperties.CloneNode(true));
            run.AppendChild(new W.Drawing(string.Format(CultureInfo.InvariantCulture, DrawingXml,
                (long)(width * 12700), (long)(height * 12700), id, part.GetIdOfPart(imagePart))));
            if (cursor is Paragraph)
                cursor.Element.AppendChild(run);
            else
                cursor.Element.InsertBeforeSelf(run);
        }

        /// <summary>
        /// A paragraph break at the cursor: what comes before the cursor goes into a new paragraph
        /// in front, with the same paragraph formatting; the cursor's node stays where it is.
        /// </summary>
        public void Writeln()
        {
            Node cursor = Cursor;
            if (cursor is Paragraph)
            {
                W.Paragraph current = (W.Paragraph)cursor.Element;
                W.Paragraph next = NewParagraphLike(current);
                current.InsertAfterSelf(next);
                Paragraph.MoveSectionProperties(current, next);
                _cursor = Node.Wrap(_doc, next);
                return;
            }
            W.Paragraph paragraph = cursor.Element.Ancestors<W.Paragraph>().First();
            OpenXmlElement top = cursor.Element;
            while (top.Parent != paragraph)
                top = top.Parent;
            W.Paragraph before = NewParagraphLike(paragraph);
            foreach (OpenXmlElement element in top.ElementsBefore().Where(e => !(e is W.ParagraphProperties)).ToList())
            {
                element.Remove();
                before.AppendChild(element);
            }
            paragraph.InsertBeforeSelf(before);
        }

        private Node Cursor
        {
            get
            {
                // A new builder has no cursor here, so every insert fails until MoveTo is called,
                // whereas Aspose.Words starts a new builder at the beginning of the document.
                if (_cursor == null)
                    throw new InvalidOperationException("This stand-in needs MoveTo before inserting.");
                return _cursor;
            }
        }

        private static W.Paragraph NewParagraphLike(W.Paragraph paragraph)
        {
            return (W.Paragraph)Node.CloneElement(paragraph, false);
        }
    }
}
