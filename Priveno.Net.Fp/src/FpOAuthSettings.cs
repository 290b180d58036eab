/*
 * Plain settable holder for OAuth configuration: a client id and redirect URL for each of Android,
 * iOS and UWP, plus shared scope, endpoint URLs and the user-info property name holding the email.
 */
namespace Priveno.Net.Fp
{
	public class FpOAuthSettings : IFpOAuthSettings
	{
		public string AuthType { get; set; }

		public string ClientAndroidId { get; set; }

		public string ClientiOSId { get; set; }

		public string ClientUWPId { get; set; }

		public string Scope { get; set; }

		public string AuthoriseUrl { get; set; }

		public string RedirectUrlAndroid { get; set; }

		public string RedirectUrliOS { get; set; }

		public string RedirectUrlUWP { get; set; }

		public string AccessTokenUrl { get; set; }

		public string UserInfoUrl { get; set; }

		public string UserInfoEmailPropertyName { get; set; }
	}
}
