/*
 * Defines DtoQueueItem, a flat record of ids, form reference, operation, status, attempt count and
 * text state. Also defines DtoQueueItems, which wraps a list of those items.
 */
using Newtonsoft.Json;

namespace Priveno.Net.Fp
{
  /// <summary>
  /// Item representing a form/container to export.
  /// </summary>
  public class DtoQueueItem
  {
    #region Database providedProperties

    public decimal ItemId { get; set; }
    public decimal ContainerId { get; set; }
    public decimal ParentFormId { get; set; }
    public decimal FormId { get; set; }
    public string FormRef { get; set; }
    public string OperationName { get; set; }
    public int Status { get; set; }
    public int AttemptCount { get; set; }
    public string ProcessId { get; set; }
    public string LogText { get; set; }
    /// <summary>
    /// ExportStateData is carried as an opaque string. No type in this file reads or interprets it.
    /// </summary>
    public string ExportStateData { get; set; }

    #endregion

    #region Interface Methods

    #endregion


  }

  public class DtoQueueItems
  {
    #region Members


    #endregion

    #region Construction

    /// <summary>
    /// The parameterless constructor does not create QueueItems, which stays null until assigned,
    /// so readers must handle a null list as well as an empty one.
    /// </summary>
    public DtoQueueItems()
    {
      //default constructor for deserialization
    }

    #endregion

    #region Properties

    public System.Collections.Generic.List<DtoQueueItem> QueueItems { get; set; }

    #endregion

  }
}
