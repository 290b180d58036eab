/*
 * Holds OAuth configuration as plain strings. Android, iOS, UWP and desktop each get their own
 * client id and redirect URL. The secret, scope and the authorise, access-token and user-info URLs
 * are shared across platforms.
 */
namespace Priveno.Net.Fp
{
  public class DtoOAuthSettings
  {
    public string AuthType { get; set; }
    public string ClientAndroidId { get; set; }
    public string ClientiOSId { get; set; }
    public string ClientUWPId { get; set; }
    public string ClientDesktopId { get; set; }
    public string ClientSecret { get; set; }
    public string Scope { get; set; }
    public string AuthoriseUrl { get; set; }
    public string RedirectUrlAndroid { get; set; }
    public string RedirectUrliOS { get; set; }
    public string RedirectUrlUWP { get; set; }
    public string RedirectUrlDesktop { get; set; }
    public string AccessTokenUrl { get; set; }
    public string UserInfoUrl { get; set; }
    public string UserInfoEmailPropertyName { get; set; }
  }
}
