// Stand-in for Aspose.Words (paid licence, not available here): only the members this project calls, on DocumentFormat.OpenXml.
using System;

namespace Aspose.Words
{
    public class NodeImporter
    {
        public NodeImporter(DocumentBase srcDoc, DocumentBase dstDoc, ImportFormatMode importFormatMode)
        {
        }

        public Node ImportNode(Node srcNode, bool isImportChildren)
        {
            throw new NotSupportedException("This stand-in cannot import nodes from another document.");
        }
    }
}
