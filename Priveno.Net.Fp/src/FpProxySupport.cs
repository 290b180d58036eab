/*
 * Builds HttpClient instances that go through the system proxy when that proxy would intercept the
 * target address. GetHttpClient asks ProxyRequired, which returns the system proxy with default
 * credentials, or null when the address bypasses it.
 */
using System;
using System.Net;
using System.Net.Http;

namespace Priveno.Net.Fp
{
	public static class FpProxySupport
	{
		public static HttpClient GetHttpClient(String targetUrl, bool setAsBase)
		{
			HttpClient httpClient = new HttpClient();
			try
			{
				if (String.IsNullOrEmpty(targetUrl))
				{
					throw new ArgumentNullException("targetUrl");
				}

				IWebProxy systemProxy = ProxyRequired(targetUrl);
				if (systemProxy != null)
				{
					// Replaces the plain client created above with one whose handler sends every
					// request through the returned proxy.
					httpClient = new HttpClient(new HttpClientHandler { Proxy = systemProxy, UseProxy = true });
				}

				if (setAsBase)
				{
					httpClient.BaseAddress = new Uri(targetUrl);
				}
			}
			catch (Exception ex)
			{
				ReThrow(ex);
			}

			return httpClient;
		}

		// Tests if a target url needs to use a proxy and returns a proxy object if one is needed
		public static IWebProxy ProxyRequired(String targetUrl)
		{
			IWebProxy proxy = null;
			try
			{
				if (String.IsNullOrEmpty(targetUrl))
				{
					throw new ArgumentNullException("targetUrl");
				}

				Uri target = new Uri(targetUrl);
				IWebProxy systemProxy = WebRequest.GetSystemWebProxy();
				// GetProxy hands back the target address itself when the proxy is bypassed for it,
				// so any other answer means a proxy is in use.
				if (!systemProxy.GetProxy(target).Equals(target))
				{
					proxy = systemProxy;
					proxy.Credentials = CredentialCache.DefaultCredentials;
				}
			}
			catch (Exception ex)
			{
				ReThrow(ex);
			}

			return proxy;
		}

		private static void ReThrow(Exception ex)
		{
			throw ex;
		}
	}
}
