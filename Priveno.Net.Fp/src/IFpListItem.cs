/*
 * Declares one selectable list entry of the kind IFpConfig uses for reasons and states and fields
 * use for presets. Each entry carries text, short text, code, numeric value, thumbnail, colour and
 * sort order, and most strings have a MaxLength partner.
 */
namespace Priveno.Net.Fp
{
    using System.Collections.Generic;

    public interface IFpListItem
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

        string PresetColourHex { get; set; }

        int PresetColourHexMaxLength { get; }

        int SortOrder { get; set; }

        // Used for help window.
        string Prompt { get; set; }

        /// <summary>
        /// Flags nests further list items under this one.
        /// </summary>
        List<IFpListItem> Flags { get; set; }

        /// <summary>
        /// CompareTo takes object, as in the non-generic IComparable shape.
        /// </summary>
        int CompareTo(object obj);
    }
}
