/*
 * Declares OAuth sign-in settings: auth type, scope, and the authorise, access token and user info
 * URLs. It also holds separate client ids and redirect URLs for Android, iOS and UWP.
 */
namespace Priveno.Net.Fp
{
    public interface IFpOAuthSettings
    {
        string AuthType { get; set; }

        string ClientAndroidId { get; set; }

        string ClientiOSId { get; set; }

        string ClientUWPId { get; set; }

        string Scope { get; set; }

        string AuthoriseUrl { get; set; }

        string RedirectUrlAndroid { get; set; }

        string RedirectUrliOS { get; set; }

        string RedirectUrlUWP { get; set; }

        string AccessTokenUrl { get; set; }

        string UserInfoUrl { get; set; }

        string UserInfoEmailPropertyName { get; set; }
    }
}
