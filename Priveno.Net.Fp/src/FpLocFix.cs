/*
 * Holds one location fix (position, altitude, time, accuracy, satellite count, source and a
 * what3words string) as a data contract that round-trips through text. LocationString serializes
 * the current instance with FpExtensions.SerializeToString and StringToLocFix reads such text back
 * with FpExtensions.Deserialize. IsLocationStringValid checks a string only by attempting that
 * parse. The properties store values exactly as given, with no range checks on latitude, longitude
 * or counts.
 */
namespace Priveno.Net.Fp
{
	using System;
	using System.Runtime.Serialization;
	using System.Runtime.Serialization.Json;

	[DataContract]
	public sealed class FpLocFix : FpBase, IFpLocFix
	{
		private double _lat = 0;
		private double _lon = 0;
		private double _alt = 0;
		private IFpDateTime _dateTime = null;
		private double _accuracy = 0;
		private Int32 _satelliteCount = 0;
		private LocationSource _locationSource;
		private string _what3words;

		public FpLocFix()
		{
		}

		/// <summary>
		/// Delegates to the full constructor with zero altitude, accuracy and satellite count and a
		/// fixed literal what3words value.
		/// </summary>
		public FpLocFix(double lat, double lon, IFpDateTime dateTime, LocationSource locationSource)
			: this(lat, lon, 0.0, dateTime, 0.0, 0, locationSource, "///what.three.words")
		{
		}

		/// <summary>
		/// Same defaults as above, but the caller supplies the what3words string.
		/// </summary>
		public FpLocFix(double lat, double lon, IFpDateTime dateTime, LocationSource locationSource, string what3words)
			: this(lat, lon, 0.0, dateTime, 0.0, 0, locationSource, what3words)
		{
		}

		public FpLocFix(double lat, double lon, double alt, IFpDateTime dateTime, double accuracy, Int32 satelliteCount, LocationSource locationSource, string what3words)
		{
			_lat = lat;
			_lon = lon;
			_alt = alt;
			_dateTime = dateTime;
			_accuracy = accuracy;
			_satelliteCount = satelliteCount;
			_locationSource = locationSource;
			_what3words = what3words;
		}

		[DataMember]
		public double Lat
		{
			get
			{
				return _lat;
			}
			set
			{
				_lat = value;
			}
		}

		[DataMember]
		public double Lon
		{
			get
			{
				return _lon;
			}
			set
			{
				_lon = value;
			}
		}

		[DataMember]
		public double Alt
		{
			get
			{
				return _alt;
			}
			set
			{
				_alt = value;
			}
		}


		[DataMember]
		public IFpDateTime DateTime
		{
			get
			{
				return _dateTime;
			}
			set
			{
				_dateTime = value;
			}
		}

		[DataMember]
		public double Accuracy
		{
			get
			{
				return _accuracy;
			}
			set
			{
				_accuracy = value;
			}
		}

		[DataMember]
		public Int32 SatelliteCount
		{
			get
			{
				return _satelliteCount;
			}
			set
			{
				_satelliteCount = value;
			}
		}

		[DataMember]
		public LocationSource LocationSource
		{
			get
			{
				return _locationSource;
			}
			set
			{
				_locationSource = value;
			}
		}

		[DataMember]
		public string What3Words
		{
			get
			{
				return _what3words;
			}
			set
			{
				_what3words = value;
			}
		}

		/// <summary>
		/// Kept out of the contract; each read serializes the whole instance afresh, so the text
		/// always matches the current field values.
		/// </summary>
		[IgnoreDataMember]
		public string LocationString
		{
			get
			{
				return FpExtensions.SerializeToString<FpLocFix>(this);
			}
		}



		/// <summary>
		/// Null or empty input returns false without parsing. Any other string counts as valid
		/// whenever Deserialize completes without throwing, whatever values it yields, because
		/// every exception is caught and mapped to false.
		/// </summary>
		public static bool IsLocationStringValid(string locationString)
		{
			try
			{
				if (!String.IsNullOrEmpty(locationString))
				{
					FpLocFix.StringToLocFix(locationString);
					return true;
				}
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Inverse of LocationString; exceptions from Deserialize reach the caller here.
		/// </summary>
		public static FpLocFix StringToLocFix(string locationString)
		{
			return FpExtensions.Deserialize<FpLocFix>(locationString);
		}
	}
}
