// Stand-in for Microsoft.Identity.Client (client-credentials sign-in): only the members the BIG client calls; the token is made locally.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.Identity.Client
{
    public interface IConfidentialClientApplication
    {
        AcquireTokenForClientParameterBuilder AcquireTokenForClient(IEnumerable<string> scopes);
    }

    public class ConfidentialClientApplicationBuilder : IConfidentialClientApplication
    {
        private readonly string _clientId;
        private string _clientSecret;

        private ConfidentialClientApplicationBuilder(string clientId)
        {
            _clientId = clientId;
        }

        public static ConfidentialClientApplicationBuilder Create(string clientId)
        {
            return new ConfidentialClientApplicationBuilder(clientId);
        }

        public ConfidentialClientApplicationBuilder WithClientSecret(string clientSecret)
        {
            _clientSecret = clientSecret;
            return this;
        }

        public ConfidentialClientApplicationBuilder WithAuthority(Uri authorityUri, bool validateAuthority = true)
        {
            // Both arguments are ignored. MSAL uses the authority as the endpoint that tokens are
            // requested from.
            return this;
        }

        public IConfidentialClientApplication Build()
        {
            if (string.IsNullOrEmpty(_clientId) || string.IsNullOrEmpty(_clientSecret))
            {
                throw new ArgumentException("A client id and a client secret are required.");
            }
            return this;
        }

        public AcquireTokenForClientParameterBuilder AcquireTokenForClient(IEnumerable<string> scopes)
        {
            return new AcquireTokenForClientParameterBuilder(_clientId, string.Join(" ", scopes));
        }
    }

    public class AcquireTokenForClientParameterBuilder
    {
        private readonly string _clientId;
        private readonly string _scope;

        internal AcquireTokenForClientParameterBuilder(string clientId, string scope)
        {
            _clientId = clientId;
            _scope = scope;
        }

        public Task<AuthenticationResult> ExecuteAsync()
        {
            // Makes an unsigned token locally from the client id and the space-joined scopes. MSAL
            // instead requests the token from the authority, and this stub sends no request.
            return Task.FromResult(new AuthenticationResult(SignIn.LocalToken.Make(_clientId, _scope)));
        }
    }

    public class AuthenticationResult
    {
        internal AuthenticationResult(string accessToken)
        {
            AccessToken = accessToken;
        }

        public string AccessToken { get; }
    }
}
