/*
 * Carries an installation id, a device handle and a platform as three plain strings.
 */
namespace Priveno.Net.Fp
{
  public class DtoNotificationClientUpdate
  {
    public string InstallationId { get; set; }
    public string DeviceHandle { get; set; }
    public string Platform { get; set; }

  }
}
