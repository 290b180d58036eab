// Stand-in for Google.Apis.Auth (service-account OIDC sign-in): only the members the BIG client calls; the token is made locally.
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Google.Apis.Auth.OAuth2
{
    public class ServiceAccountCredential
    {
        private readonly Initializer _initializer;

        public ServiceAccountCredential(Initializer initializer)
        {
            _initializer = initializer;
        }

        public Task<bool> RequestAccessTokenAsync(CancellationToken taskCancellationToken)
        {
            // Returns true, with no network call, whenever an id and a key are set. The library
            // instead asks Google's token server for a token.
            return Task.FromResult(!string.IsNullOrEmpty(_initializer.Id) && !string.IsNullOrEmpty(_initializer.PrivateKey));
        }

        public Task<OidcToken> GetOidcTokenAsync(OidcTokenOptions options, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The token is an unsigned JWT made locally, where the library fetches a signed one
            // from Google.
            return Task.FromResult(new OidcToken(SignIn.LocalToken.Make(_initializer.Id, options.TargetAudience)));
        }

        public class Initializer
        {
            public Initializer(string id)
            {
                Id = id;
            }

            public string Id { get; }

            public string PrivateKey { get; private set; }

            public IEnumerable<string> Scopes { get; set; }

            public Initializer FromPrivateKey(string privateKey)
            {
                PrivateKey = privateKey;
                return this;
            }
        }
    }

    public class OidcTokenOptions
    {
        public string TargetAudience { get; private set; }

        public static OidcTokenOptions FromTargetAudience(string targetAudience)
        {
            return new OidcTokenOptions { TargetAudience = targetAudience };
        }
    }

    public class OidcToken
    {
        private readonly string _token;

        internal OidcToken(string token)
        {
            _token = token;
        }

        public Task<string> GetAccessTokenAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.FromResult(_token);
        }
    }
}
