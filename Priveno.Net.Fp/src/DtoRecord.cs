using System.Collections.Generic;

namespace Priveno.Net.Fp
{
  /// <summary>
  /// A generic record from a search or lookup. Container for a row of data 
  /// </summary>
  public class DtoRecord
  {
    #region Members

    #endregion

    #region Construction

    #endregion

    #region Interface

    /// <summary>
    /// Any Custom Properties Customers may wish retrieved to cutsomized
    /// </summary>
    public Dictionary<string, string> Properties { get; set; }


    /// <summary>
    /// Each fields with values for this record
    /// </summary>
    public Dictionary<string, DtoRecordField> Fields { get; set; }

    #endregion
  }
}
