// Stand-in for Aspose.Words (paid licence, not available here): only the members this project calls, on DocumentFormat.OpenXml.
namespace Aspose.Words
{
    public enum NodeType
    {
        Document,
        Section,
        Body,
        Paragraph,
        Run,
        Table,
        /// <summary>Any other OpenXml element (bookmark, hyperlink, row, ...), which this stand-in does not model.</summary>
        Other
    }

    public enum SaveFormat
    {
        Doc,
        Docx,
        Pdf,
        Tiff,
        Text
    }

    public enum SectionStart
    {
        Continuous
    }

    public enum ImportFormatMode
    {
        UseDestinationStyles,
        KeepSourceFormatting
    }

    public enum ProtectionType
    {
        ReadOnly
    }

    public static class ControlChar
    {
        public const string CrLf = "\r\n";
        public const string Lf = "\n";
        public const char ParagraphBreakChar = '\r';
    }
}
