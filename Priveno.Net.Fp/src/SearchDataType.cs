/*
 * Search data types; numbers have gaps, so don't assume contiguous values.
 */
using System;

namespace Priveno.Net.Fp
{
   public enum SearchDataType
   {
      String = 1,
      Date = 5,
      Time = 6,
      Boolean = 8,
      Binary = 9,
      ImageEmbedded = 10,
      Flag = 11
   }
}
