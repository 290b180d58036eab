/*
 * Holds one notification installation record as plain properties. LastLoggedIn is a non-nullable
 * DateTime, so an unset value reads as DateTime.MinValue rather than null.
 */
using System;

namespace Priveno.Net.Fp
{
  public class DtoNotificationInstallation
  {
    public string InstallationId { get; set; }
    public int SysId { get; set; }
    public string UserName { get; set; }
    public string SysKey { get; set; }
    public DateTime LastLoggedIn { get; set; }
    public string PNToken { get; set; }
    public string StrongDeviceIdHash { get; set; }
    public string Platform { get; set; }

  }
}
