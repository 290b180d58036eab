namespace Priveno.Net.Fp
{
  /// <summary>
  /// Dto for Service calls for system /organiztion/customer specific client settings
  /// </summary>
  public class DtoProxySettings
  {
    /// <summary>
    /// Adapter server
    /// </summary>
    public string WebServiceUrl { get; set; }

    /// <summary>
    /// System Name
    /// </summary>
    public string SystemKey { get; set; }

    /// <summary>
    /// Readable system name. SystemKey above holds the key even though its summary reads "System
    /// Name"; keep the two apart when setting them.
    /// </summary>
    public string SystemName { get; set; }

    /// <summary>
    /// User Name
    /// </summary>
    public string UserName { get; set; }

    /// <summary>
    /// Will not be transmitted to remote systems - holder for proxy settings
    /// </summary>
    public string ProxyUrl { get; set; }

    /// <summary>
    /// Will not be transmitted to remote systems - holder for proxy settings
    /// </summary>
    public string ProxyPort { get; set; }

    /// <summary>
    /// Will not be transmitted to remote systems - holder for proxy settings
    /// </summary>
    public string ProxyUserName { get; set; }

    /// <summary>
    /// Will not be transmitted to remote systems - holder for proxy settings
    /// </summary>
    public string ProxyPassword { get; set; }
  }
}
