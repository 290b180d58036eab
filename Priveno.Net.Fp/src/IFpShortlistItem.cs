/*
 * One shortlist entry with title, details, media, sort id and colour; Flags is itself a list of
 * shortlist items.
 */
#region Namespaces
using System;
using System.Collections.Generic;
#endregion

namespace Priveno.Net.Fp
{
    public interface IFpShortlistItem
    {
        string ItemId { get; set; }
        string Title { get; set; }
        string Details { get; set; }
        string Media { get; set; }
        string MediaType { get; set; }
        int SortId { get; set; }
        List<IFpShortlistItem> Flags { get; set; }
        string ColourHex { get; set; }
    }
}
