/*
 * Pairs attachment file names with MIME types for e-mail use. CreateCollection wraps each name in
 * an instance whose constructor derives the type from the file extension through a fixed lookup
 * table, falling back to text/plain. GetFileNameCollection maps instances back to their names.
 * Both collection methods return a new empty list, not null, for null or empty input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Priveno.Net.Fp.Exporter.ConnectorBase
{
    public sealed class EmailAttachmentInfo
    {
        public string FileName { get; private set; }
        public string MimeType { get; private set; }

        /// <summary>
        /// Keeps the order and any duplicates of the input names, making one instance per name.
        /// </summary>
        public static List<EmailAttachmentInfo> CreateCollection(List<string> fileNames)
        {
            var retValue = new List<EmailAttachmentInfo>();
            if (fileNames != null && fileNames.Any())
                retValue = fileNames.Select(x => new EmailAttachmentInfo(x)).ToList();
            return retValue;
        }
        public static List<string> GetFileNameCollection(List<EmailAttachmentInfo> attachmentInfo)
        {
            var retValue = new List<string>();
            if (attachmentInfo != null && attachmentInfo.Any())
                retValue = attachmentInfo.Select(x => x.FileName).ToList();
            return retValue;
        }

        /// <summary>
        /// Private, so instances come only from CreateCollection; both properties are set here once
        /// and not changed afterwards.
        /// </summary>
        private EmailAttachmentInfo(string strFileName)
        {
            FileName = strFileName;
            MimeType = GetMimeTypeForDocExtension(strFileName);
        }
        /// <summary>
        /// Lower-cases the extension and drops its leading dot, so "Report.PDF" gives "pdf" to
        /// match the table keys; a name without an extension gives an empty string.
        /// </summary>
        private string GetExtension(string strFileName)
        {
            var strExtn = Path.GetExtension(strFileName).Trim().ToLower();
            if (strExtn.StartsWith(".", StringComparison.Ordinal))
                strExtn = strExtn.Substring(1);
            return strExtn;
        }
        private string GetMimeTypeForDocExtension(string strFileName)
        {
            var retValue = "";
            try
            {
                var strExtn = GetExtension(strFileName);
                try
                {
                    // When no key matches, FirstOrDefault yields a default pair whose Value is
                    // null, which the next line turns into text/plain.
                    retValue = MimeTypes().Where(x => x.Key.ToLower() == strExtn).FirstOrDefault().Value;
                }
                catch (Exception) { }
                // Example: "notes" and "archive.rar" both end up as text/plain.
                if (string.IsNullOrEmpty(retValue)) retValue = "text/plain";
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retValue;
        }
        /// <summary>
        /// Built anew on each lookup. Keys are lower-case extensions without a dot, and each must
        /// be unique or Add throws.
        /// </summary>
        private Dictionary<string, string> MimeTypes()
        {
            var retValue = new Dictionary<string, string>();
            retValue.Add("csv", "text/csv");
            retValue.Add("doc", "application/msword");
            retValue.Add("docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document");
            retValue.Add("dot", "application/msword");
            retValue.Add("htm", "text/html");
            retValue.Add("html", "text/html");
            retValue.Add("ico", "image/x-icon");
            retValue.Add("jfif", "image/pipeg");
            retValue.Add("jpeg", "image/jpeg");
            retValue.Add("jpg", "image/jpg");
            retValue.Add("mov", "video/quicktime");
            retValue.Add("movie", "video/x-sgi-movie");
            retValue.Add("mp2", "video/mpeg");
            retValue.Add("mp3", "audio/mpeg");
            retValue.Add("mpeg", "video/mpeg");
            retValue.Add("mp4", "video/mp4");
            retValue.Add("pdf", "application/pdf");
            retValue.Add("ppt", "application/vnd.ms-powerpoint");
            retValue.Add("pptx", "application/vnd.openxmlformats-officedocument.presentationml.presentation");
            retValue.Add("tif", "image/tiff");
            retValue.Add("tiff", "image/tiff");
            retValue.Add("txt", "text/plain");
            retValue.Add("wav", "audio/x-wav");
            retValue.Add("xls", "application/vnd.ms-excel");
            retValue.Add("xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
            retValue.Add("zip", "application/zip");
            return retValue;
        }
    }
}
