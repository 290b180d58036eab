/*
 * Kind of value a search setting holds; numbered like ExportSettingType.
 */
using System.Collections.Generic;

namespace Priveno.Net.Fp
{
   public enum SearchSettingType
   {
      Text = 0,
      Numeric = 1,
      List = 2,
      Date = 3,
      File = 4
   }
}
