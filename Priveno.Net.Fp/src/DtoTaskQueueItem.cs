namespace Priveno.Net.Fp
{
  /// <summary>
  /// DTO class for full metadata details of a Task/Form/Container/ClonedForm in the receiving task queue
  /// </summary>
  public class DtoTaskQueueItem
  {

    /// <summary>
    /// Strong key of this container - two entries per task (MIG and BIG) UNIQUE MUST BE 1 for each target - MUST MATCH client and server side keys
    /// </summary>
    public string SysKey { get; set; }

    /// <summary>
    /// Helpful  indicator to highlight an active task as opposed to a historical one
    /// Enables display functionality to separate these easily - particularly within the MIG pocket app
    /// - Set once a parent form is created on a phone and RMS sets the task container access table for this user
    /// - Resets when a rescind command is issued and the phone terminates the form it is the parent for
    /// </summary>
    public bool Active { get; set; }

    /// <summary>
    /// User who last updated this item
    /// </summary>
    public string LastUpdatedBy { get; set; }

    /// <summary>
    /// Bbtainer Id to give MIG a re-find capability
    /// </summary>
    public decimal ContainerId { get; set; }

    /// <summary>
    /// Containe Name (Museum_of_20th_century)
    /// </summary>
    public string Container { get; set; }

    /// <summary>
    /// User associated with the operation
    /// </summary>
    public string UserName { get; set; }

    /// <summary>
    /// Any orchestration proc that set up this task - will provide the OP with forms when they rescind,cancellation, override and terminate
    /// the form at the server AND on the device
    /// </summary>
    public string TaskingProc { get; set; }

    /// <summary>
    /// Phone Computed/Determined state - (READY, N_READY, CANCELLABLE, TERMINABLE) to help with navigation
    /// </summary>
    public string TaskState { get; set; }

    /// <summary>
    /// Has this task been successfully retrieved by the device - we may need to remind them it is 
    /// available at the server if it remains unretrieved and not cloned, completed, terminated or rescinded
    /// </summary>
    public bool IsRetrieved { get; set; }

  }
}
