namespace Priveno.Net.Fp
{
  /// <summary>
  /// For logging we can find which instance/database from here
  /// </summary>
  public class DtoServerInfo
  {
    /// <summary>
    /// Server Name of Core Database
    /// </summary>
    public string ServerName { get; set; }

    /// <summary>
    /// Database Name of Core Database
    /// </summary>
    public string DatabaseName { get; set; }

    /// <summary>
    /// System Name
    /// </summary>
    public string SystemName { get; set; }

    /// <summary>
    /// CDN FQDN on local network
    /// </summary>
    public string RigOnPremUrl { get; set; }

    /// <summary>
    /// CDN FQDN on public internet
    /// </summary>
    public string RigOffPremUrl { get; set; }

    /// <summary>
    /// The hash of the Machine NIC Address
    /// </summary>
    public int SystemId { get; set; }

  }
}
