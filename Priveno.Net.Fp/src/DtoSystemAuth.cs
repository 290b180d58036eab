/*
 * Holds authentication configuration as plain strings: a UPN suffix and auth type, a base audience
 * URI plus one per platform, and tenant and auth client values. It also holds graph client values,
 * MSAL graph client values and authority URL, and a metadata address.
 */
namespace Priveno.Net.Fp
{
  public class DtoSystemAuth
  {
    public string UPNSuffix { get; set; }

    public string AuthType { get; set; }

    public string AudienceBaseURI { get; set; }
    public string AudienceBaseURIAndroid { get; set; }
    public string AudienceBaseURIiOS { get; set; }
    public string AudienceBaseURIUWP { get; set; }
    public string AudienceBaseURIDesktop { get; set; }

    public string TenantName { get; set; }

    public string AuthClientGUID { get; set; }

    public string AuthURL { get; set; }

    public string GraphClientGUID { get; set; }

    public string GraphKey { get; set; }

    public string GraphBaseURL { get; set; }

    public string MSALGraphClientGUID { get; set; }

    public string MSALGraphKey { get; set; }

    public string MSALAuthorityURL { get; set; }

    public string MigAuthMetadataAddress { get; set; }

  }
}
