/*
 * One field of a retrieve result. It links a remote field name to a local field and prompt, holds
 * the value in raw, code and numeric forms, and can carry media with id, type and checksum, a
 * read-only flag, and preset short text and colour.
 */
using System;

namespace Priveno.Net.Fp
{
    public class FpRetrievedField : MarshalByRefObject, IFpRetrievedField
    {
        public string ShortlistName { get; set; }

        public string RemoteFieldName { get; set; }

        public string LocalFieldName { get; set; }

        public string LocalFieldPrompt { get; set; }

        public string DataType { get; set; }

        public string RawValue { get; set; }

        public string CodeValue { get; set; }

        public double NumericValue { get; set; }

        public string MediaId { get; set; }

        public string Media { get; set; }

        public string MediaType { get; set; }

        public string MediaChecksum { get; set; }

        public bool IsReadOnly { get; set; }

        public string PresetShortText { get; set; }

        public string PresetColourHex { get; set; }
    }
}
