using System;

namespace Priveno.Net.Fp.Std.Model.DataTransferObjects
{
  /// <summary>
  /// DTO class for Task/Form metadata (all the property fields bar the actual data fields)
  /// </summary>
  public class ApiTaskMetadata
  {
    /// <summary>
    /// Date/Time of Form/Task Creation
    /// </summary>
    public DateTime CreateDateTime
    {
      // Unset dates read as DateTime.MinValue.
      get;
      set;
    }

    /// <summary>
    /// Date/Time of Form/Task Send to server
    /// </summary>
    public DateTime SendDateTime { get; set; }

    /// <summary>
    /// Date/Time of Form/Task LOCK (offer accepted)
    /// </summary>
    public DateTime LockDateTime { get; set; }

    /// <summary>
    /// Date/Time Form/Task Last Updated
    /// </summary>
    public DateTime LastUpdated { get; set; }

    /// <summary>
    /// Task Type
    /// </summary>
    public string TaskType { get; set; }

    /// <summary>
    /// Task Status
    /// </summary>
    public string TaskStatus { get; set; }

    /// <summary>
    /// Number of Fields in Fied Collection
    /// </summary>
    public int FieldCount { get; set; }

    /// <summary>
    /// Number of Media Fields In Field Collection - Signatures Embedded Images
    /// </summary>
    public int MediaCount { get; set; }

    /// <summary>
    /// Size on Disk of Field Collection (and all local media etc)
    /// </summary>
    public int StorageBytes { get; set; }

    #region Latitude Longitude

    /// <summary>
    /// Device Latitude
    /// </summary>
    public double CreateLatitudeWgs84 { get; set; }

    /// <summary>
    /// Device Longitude
    /// </summary>
    public double CreateLongitudeWgs84 { get; set; }

    /// <summary>
    /// Device Location Accuracy
    /// </summary>
    public double CreateLocationAccuracy { get; set; }

    /// <summary>
    /// Device Latitude
    /// </summary>
    public double COmpleteLatitudeWgs84 { get; set; }

    /// <summary>
    /// Device Longitude
    /// </summary>
    public double CompleteLongitudeWgs84 { get; set; }

    /// <summary>
    /// Device Location Accuracy
    /// </summary>
    public double CompleteLocationAccuracy { get; set; }

    #endregion

    /// <summary>
    /// Task Name
    /// </summary>
    public string TaskName { get; set; } = "Task";

    /// <summary>
    /// Task Name Alternative
    /// </summary>
    public string AltTaskName { get; set; } = "Task";

    /// <summary>
    /// Zero when not set.
    /// </summary>
    public decimal ContainerId { get; set; }

    public string RefId { get; set; }

    public decimal ClonedFromId { get; set; }

    /// <summary>
    /// Empty by default; TaskName and AltTaskName default to "Task".
    /// </summary>
    public string ProtectiveMarking { get; set; } = "";




  }
}
