/*
 * A preset list entry of a data definition: text, short text, code, numeric value and thumbnail,
 * each string with a maximum length, plus a sort order; CompareTo takes object, like IComparable.
 */
namespace Priveno.Net.Fp
{
    public interface IFpExportListItem
    {
        string DefName { get; set; }
        int DefNameMaxLength { get; }
        string PresetText { get; set; }
        int PresetTextMaxLength { get; }
        string PresetShortText { get; set; }
        int PresetShortTextMaxLength { get; }
        string PresetCode { get; set; }
        int PresetCodeMaxLength { get; }
        double PresetValue { get; set; }
        string PresetThumbnailBase64 { get; set; }
        int PresetThumbnailBase64MaxLength { get; }
        int SortOrder { get; set; }
        int CompareTo(object obj);
    }
}
