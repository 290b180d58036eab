/*
 * One retrieved value, linking a remote field name to a local field and prompt, with raw, code and
 * numeric values, media details, a read-only flag and preset short text and colour.
 */
#region Namespaces
#endregion

namespace Priveno.Net.Fp
{
    public interface IFpRetrievedField
    {
        string ShortlistName { get; set; }
        string RemoteFieldName { get; set; }
        string LocalFieldName { get; set; }
        string LocalFieldPrompt { get; set; }
        string DataType { get; set; }
        string RawValue { get; set; }
        string CodeValue { get; set; }
        double NumericValue { get; set; }
        string MediaId { get; set; }
        string Media { get; set; }
        string MediaType { get; set; }
        string MediaChecksum { get; set; }
        bool IsReadOnly { get; set; }
        string PresetShortText { get; set; }
        string PresetColourHex { get; set; }
    }
}
