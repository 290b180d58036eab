// Stand-in for the sign-in services (Google service-account OIDC, Microsoft identity): makes the token locally, no network.
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;

namespace SignIn
{
    /// <summary>
    /// An unsigned JWT for the given client and audience; its "oid" claim is a GUID drawn from the
    /// client id, so the same client always gets the same id.
    /// </summary>
    internal static class LocalToken
    {
        public static string Make(string clientId, string audience)
        {
            Guid oid;
            using (MD5 md5 = MD5.Create())
            {
                oid = new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(clientId ?? "")));
            }
            JwtSecurityToken token = new JwtSecurityToken(clientId, audience,
                new[] { new Claim("oid", oid.ToString()), new Claim("sub", clientId ?? "") },
                DateTime.UtcNow, DateTime.UtcNow.AddHours(1));
            return new JwtSecurityTokenHandler().WriteToken(token);
        }
    }
}
