using System;
using Newtonsoft.Json;

namespace Priveno.Net.Fp
{
  /// <summary>
  /// The phone's log entries. These will upload to the cloud server, merge. They then have client symmetric encryption removed and are 
  /// reencrypted with a server symmetric key and replicate down to the desktop app
  /// </summary>
  public class DtoLogItem
  {

    /// <summary>
    /// Phone supplied identifying log entry for conflict free server synchronization. Syskey is "Environment name" "uniq table offset" 
    /// "auto assigned log id" - client and server generate same number but can sort in time order across multiple clients and servers
    /// </summary>
    public string SysKey { get; set; }

    /// <summary>
    /// H=History, E=Error as per FFI
    /// </summary>
    public string EntryType { get; set; }

    /// <summary>
    /// Server generated date/time of this log entry
    /// </summary>
    public DateTime LogDateTime { get; set; }

    /// <summary>
    /// Phone date/time of this log entry - the record of when things hapoened on the phone
    /// </summary>
    public DateTime LocDateTime { get; set; }

    /// <summary>
    /// Phone last known Lat
    /// </summary>
    public double Lat { get; set; }

    /// <summary>
    /// Phone last known Lon
    /// </summary>
    public double Lon { get; set; }

    /// <summary>
    /// The automatuic unique id for this entry generated in this order on the phone
    /// </summary>
    public decimal LogId { get; set; }

    /// <summary>
    /// Who generated this log entry
    /// </summary>
    public string UserId { get; set; }

    /// <summary>
    /// On which device. This is a strong identifier - at the databse level we do not reuse this field for the system key for local tables
    /// </summary>
    public string DeviceId { get; set; }

    /// <summary>
    /// Up to 500 characters of log text to describe what happened
    /// </summary>
    public string LogText { get; set; }

    /// <summary>
    /// Code position descriptor down to subroutine
    /// </summary>
    public string CodePos { get; set; }

    /// <summary>
    /// The Device App Name
    /// </summary>
    public string AppName { get; set; }

    /// <summary>
    /// Device App release and build version. eg. 1.0.120
    /// </summary>
    public string AppBuild { get; set; }

    /// <summary>
    /// If the log entry refers to a specific form/container this is it's strong, ShareId. If the container is uploaded the form container has the same sys key value as the server id. 
    /// If the log refers to an local id, it upload as the same para=m but the server does not overwrite the value and looks it up for that row
    /// </summary>
    public decimal ContainerId { get; set; }

    /// <summary>
    ///  Any data flag associated with this log entry
    /// </summary>
    public string FlagName { get; set; }

    /// <summary>
    /// Any data value associated with this log entry
    /// </summary>
    public string FlagValue { get; set; }

    /// <summary>
    /// use by the client for county th entries that will be included in her mac calculation
    /// </summary>
    public string Hmac256 { get; set; }

    /// <summary>
    /// No summary. The int defaults to 0 when the sender leaves it out.
    /// </summary>
    public int KeyVersion { get; set; }
  }
}
