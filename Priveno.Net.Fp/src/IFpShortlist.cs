/*
 * Named shortlist with a default icon and items keyed by string.
 */
#region Namespaces
using System.Collections.Generic;
#endregion

namespace Priveno.Net.Fp
{
    public interface IFpShortlist
    {
        string ShortlistName { get; set; }
        string ShortlistDefaultIcon { get; set; }
        Dictionary<string,IFpShortlistItem> ShortlistItems { get; set; }

    }
}
