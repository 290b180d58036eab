using System.Collections.Generic;

namespace Priveno.Net.Fp
{
  /// <summary>
  /// A generic field for searching. Container for a single field of data for a record/row
  /// </summary>
  public class DtoRecordField
  {
    #region Construction

    #endregion

    #region Properties

    /// <summary>
    /// Any Custom Properties Customers may wish retrieved to customized
    /// </summary>
    public Dictionary<string, string> Properties { get; set; }

    #endregion

  }
}
