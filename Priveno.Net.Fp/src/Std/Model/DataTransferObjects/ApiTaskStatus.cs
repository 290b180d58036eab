using System;

namespace Priveno.Net.Fp.Std.Model.DataTransferObjects
{
  /// <summary>
  /// The class is ApiTaskStatus, not TaskStatus as the file is named.
  /// </summary>
  public class ApiTaskStatus
  {

   /* Prop_ID   Seq     Description
    _USER     1       Task creator user name
    _RSCE     2       Task creator resource id (email)
    _TASK     3       Task unique reference (single parent form ref)
    _A1       4       Alloc assigned id code number (integer representation of key)
    _LAT1     5       Location Latitude
    _LON1     6       Location Longitude
    _DAT1     7       Task target commencement date and time
    _DAT2     8       Task target finish date and time
    _DAT3     9       Task target offer acceptance expiry
    _DAT4     10      Task target offer terminate expiry
    _VAL3     11      Freestream field G1
    _VAL4     12      Freestream field g2
    _TASK;RQST;USER;RSCE;RQST

        +RID - A1 / Various
        +LAT - LAT1 (Standard)
        +LON - LON1(Standard)
        +DTC - DAT1(Standard)
        +DTF - DAT2(Standard)
        +DTA - DAT3(Standard)
        +DTS - DAT4(Standard)
        +TST - VAL3 (Current Status)
        +PGT - VAL4 (FK To Status Log Item)
        +IRT - VAL5 (Has this Task been Retreieved from the Central system)
        +SCD - VAL6 (Current Rescind Stage)
        
        TaskStates = PENDING   (TID.VAL3 = CREATED || SUBMITTED)
                     READY     (TID.VAL3 = ACCEPTED || STARTED || FINISHING)
                     AVAILABLE (TID.VAL3 = STOPPED || COMPLETED)
                     NEWSTUB
                     ERROR
      */
    /// <summary>
    /// The user
    /// </summary>
    public string User { get; set; }

    /// <summary>
    /// Resource Name of the Server
    /// </summary>
    public string Resource { get; set; }

    /// <summary>
    /// Remote reference for the Task (tblF_Form_Collection.SHR_KEY and prop TASK where FRM_ID = 1)
    /// </summary>
    public string RefId { get; set; }

    /// <summary>
    /// _A1 (Alloc assigned id code number (integer representation of key)
    /// </summary>
    public string Id { get; set; }

    /// <summary>
    /// Location of the target
    /// </summary>
    public double LatitudeWgs84 { get; set; }
    /// <summary>
    /// Location of the target
    /// </summary>
    public double LongitudeWgs84 { get; set; }

    /// <summary>
    /// The date/time when the target system is expecting the task to start
    /// </summary>
    public DateTime TargetCommence { get; set; }

    /// <summary>
    /// The date/time when the target system is expecting the task to finish
    /// </summary>
    public DateTime TargetFinish { get; set; }

    /// <summary>
    /// The date/time that system will cease to offer Task if it has not been accepted
    /// </summary>
    public DateTime AcceptExpiry { get; set; }

    /// <summary>
    /// The date/time that system will cease to offer Task if it has not been terminated as yet
    /// </summary>
    public DateTime TerminateExpiry { get; set; }

    /// <summary>
    /// The current phone orientated status
    /// </summary>
    public string TaskState { get; set; }

    /// <summary>
    /// Has the task been retrieved
    /// </summary>
    public bool IsRetrieved { get; set; }


    /// <summary>
    /// The current rescind stage
    /// </summary>
    public string RescindState { get; set; }

    /// <summary>
    /// Used to determine if the timestamp on the target is later than the device, so "we only consider  the state it finds some doubts as to whether it is synching it all here
    /// </summary>
    public DateTime LastDeviceUpdate { get; set; }
  }
}
