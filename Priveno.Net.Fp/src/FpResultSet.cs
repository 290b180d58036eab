/*
 * Checks a result set's Timestamp and AuthCode properties against the local clock and a shared
 * key. Validate throws on the first failed check. GenerateAuthCode builds the code the same way,
 * as a hash of the timestamp text, a colon and the key, so a code generated from an identical
 * timestamp string and key passes Validate.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp
{
	/// <summary>
    /// FpResultSet
	/// </summary>
	[KnownType(typeof(FpRecord))]
	public class FpResultSet:IFpResultSet
	{
		/// <summary>
		/// Time window to be allowed for clock synchronization - used in validation of request
		/// </summary>
		private const int TIME_WINDOW_SECS = 300;

		/// <summary>
		/// Properties for searchResult
		/// </summary>
		public Dictionary<string, string> Properties { get; set; }

		/// <summary>
		/// Records in the search results
		/// </summary>
		public Dictionary<string, IFpRecord> Records { get; set; }

		public void Validate(IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoComp, string sharedKey, bool checkTimestamp)
		{
			string propertyVal = "";
			string timeAtClient = "";

			// A null or empty key is swapped for a fixed built-in string, and GenerateAuthCode
			// does the same, so both sides hash the same input.
			if (String.IsNullOrEmpty(sharedKey))
			{
				sharedKey = "YOUR_SHARED_KEY";
			}

			// Verify timestamp and that AuthCode matches properties
			if (Properties.TryGetValue("Timestamp", out propertyVal))
			{
				timeAtClient = propertyVal;
				// The timestamp is parsed even when checkTimestamp is false, so unparseable text
				// still throws.
				DateTime remoteTime = DateTime.Parse(timeAtClient).ToUniversalTime();
				DateTime nowTime = dateTimeProvider.GetUtcNow().DateTime;

				DateTime latestValidTime = nowTime.AddSeconds(FpResultSet.TIME_WINDOW_SECS);
				DateTime earliestValidTime = nowTime.AddSeconds(-FpResultSet.TIME_WINDOW_SECS);

				// Both bounds are exclusive: with now at 12:05:00, a timestamp of 12:00:00 fails
				// while 12:00:01 passes.
				if (!checkTimestamp || (remoteTime < latestValidTime && remoteTime > earliestValidTime))
				{
					string authCode = "";
					if (Properties.TryGetValue("AuthCode", out propertyVal))
					{
						authCode = propertyVal;

						// The raw property text is hashed, not the parsed time, so reformatting
						// the timestamp changes the expected code.
						string toHash = timeAtClient + ":" + sharedKey;
						byte[] data = System.Text.Encoding.UTF8.GetBytes(toHash);
						string genAuthCode = cryptoComp.Sha256Hash(data);

						// This is an exact string comparison, so the supplied code must match the
						// Sha256Hash text character for character, including case.
						if (genAuthCode != authCode)
							throw new Exception("AuthCode in resultset is not valid");
					}
					else
					{
						throw new Exception("AuthCode not supplied in resultset");
					}
				}
				else
				{
					throw new Exception("Timestamp out of range in resultset");
				}
			}
			else
			{
				throw new Exception("No timestamp supplied in resultset");
			}
		}

		public string GenerateAuthCode(string timestamp, IFpCryptoCompClientProvider cryptoComp, string sharedKey)
		{
			if (String.IsNullOrEmpty(sharedKey))
			{
				sharedKey = "YOUR_SHARED_KEY";
			}

			string toHash = timestamp + ":" + sharedKey;
			byte[] data = System.Text.Encoding.UTF8.GetBytes(toHash);

			return cryptoComp.Sha256Hash(data);
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public FpResultSet() { }
	}
}
