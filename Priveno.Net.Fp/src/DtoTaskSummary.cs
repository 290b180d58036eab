namespace Priveno.Net.Fp
{
  /// <summary>
  /// Used in Rigs to compute drives from container ids to compare INCIDENT close event
  /// Rigs only retains exported forms - it cannot see form data - task states only then
  /// </summary>
  public class DtoTaskSummary
  {
    /// <summary>
    /// Decimal, matching the container ids used in the other DTOs.
    /// </summary>
    public decimal ContainerId { get; set; }
    public string TaskState { get; set; }
    public bool IsRetrieved { get; set; }
    public string RescindState { get; set; }
  }
}
