/*
 * Checks sign-in against a sandbox started anew for each test, since xUnit creates a class
 * instance per test and Dispose deletes it. The first test signs in on the Microsoft path with a
 * secret, then switches oauth.json to Google and signs in without one. The second test checks that
 * the Microsoft path refuses an empty secret.
 */
using System;
using System.IO;
using Priveno.Net.Fp;
using Xunit;

namespace Exporter.Tests
{
    public class SignInTests : IDisposable
    {
        private readonly BigSandbox _big = new BigSandbox();

        public SignInTests()
        {
            _big.Server.Start();
        }

        public void Dispose()
        {
            _big.Dispose();
        }

        private FpBigClientRepository Client(string microsoftSecret) =>
            new FpBigClientRepository(_big.Server.BaseUrl, "exporter@demo.example", "local-key", microsoftSecret, "device", "os", new FpBigClientProxyServer());

        [Fact]
        public void SignsInByTheAuthTypeBigNamesAndIsServed()
        {
            FpBigClientRepository microsoft = Client("local-secret");
            // Result blocks on the task and wraps any failure in an AggregateException, which the
            // second test unwraps.
            string microsoftId = microsoft.GetTokenId("demo").Result;
            Assert.True(Guid.TryParse(microsoftId, out _));
            Assert.NotNull(microsoft.GetActiveConfigAsync("demo").Result);

            DtoOAuthSettings google = _big.Read<DtoOAuthSettings>("oauth.json");
            google.AuthType = "Google";
            _big.Write("oauth.json", google);
            // The second client signs in after AuthType is changed in the sandbox's oauth.json,
            // and a different token id is expected.
            string googleId = Client("").GetTokenId("demo").Result;
            Assert.True(Guid.TryParse(googleId, out _));
            Assert.NotEqual(microsoftId, googleId);
        }

        [Fact]
        public void MicrosoftPathWithoutAClientSecretIsRefused()
        {
            AggregateException ex = Assert.Throws<AggregateException>(() => Client("").GetTokenId("demo").Result);
            Assert.IsType<ArgumentNullException>(ex.InnerException);
        }
    }
}
