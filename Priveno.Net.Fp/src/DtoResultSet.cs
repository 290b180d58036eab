using System.Collections.Generic;

namespace Priveno.Net.Fp
{
  /// <summary>
  /// Dto for a result set container for data from a lookup/search
  /// </summary>
  public class DtoResultSet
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
    /// General records for lookup and forms. Records with in each resultset
    /// </summary>
    public  Dictionary<string, DtoRecord> Records { get; set; }

    #endregion
  }
}
