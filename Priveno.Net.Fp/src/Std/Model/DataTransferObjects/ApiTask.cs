using System;

namespace Priveno.Net.Fp.Std.Model.DataTransferObjects {

  // This is the printable subset of fields that may or may not any have been SET into a task 

  public class ApiTask : ApiNewTaskDetails
  {
    //Details retrieved from a server after creation that cannot be known in advance (no sampel or test client supplied dat)
    public string ExportId { get; set; } = "";
    /// <summary>
    /// Strings default to an empty string, not null, so an unset id is read as "".
    /// </summary>
    public string Id { get; set; } = "";
    public string ParentId { get; set; } = "";
    public string RootId { get; set; } = "";
    public string ClonedFromId { get; set; } = "";
    public string AltTaskName { get; set; } = "";
    public string TaskType { get; set; } = "";
    public string TaskStatus { get; set; } = "";
    /// <summary>
    /// Dates default to DateTime.MinValue when the server has not set them.
    /// </summary>
    public DateTime CreateDateTime { get; set; }
    public DateTime SendDateTime { get; set; }
    public DateTime LockDateTime { get; set; }
    public double LockLatitudeWgs84 { get; set; }
    public double LockLongitudeWgs84 { get; set; }
    public double LockLocationAccuracyM { get; set; }

  }
}
