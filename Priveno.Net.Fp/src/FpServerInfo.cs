using System;

namespace Priveno.Net.Fp
{
	/// <summary>
    /// FpServerInfo
	/// </summary>
	public class FpServerInfo
	{
		public string ServerName
		{
			get; set;
		}

		public string DatabaseName
		{
			get; set;
		}

		public string SystemName
		{
			get; set;
		}

		public string RigOnPremUrl
		{
			get; set;
		}

		public string RigOffPremUrl
		{
			get; set;
		}

		public int SystemId
		{
			get; set;
		}

		public FpServerInfo() { }
	}

	//FpServerLib
	/// <summary>
	/// FpServerLib class
	/// </summary>
	internal class FpServerLib
	{
		//FpServerLib ParseInteger
		/// <summary>
		/// Parses integer data type as needed for server information.
		/// </summary>
		/// <param name="row">Datarow</param>
		/// <param name="columnName">Column name</param>
		/// <returns>int</returns>
		public static int ParseInteger(System.Data.DataRow row, string columnName)
		{
			// A missing column and DBNull both give 0, so a stored 0 cannot be told apart from no
			// value.
			int rv = 0;
			if (row.Table.Columns.Contains(columnName))
			{
				object objValue = row[columnName];
				if (objValue != System.DBNull.Value)
				{
					// Convert.ToInt32 throws on non-numeric text or on values outside the int
					// range.
					rv = Convert.ToInt32(objValue);
				}
			}
			return rv;
		}

		//FpServerLib ParseString
		/// <summary>
		/// Parses datatype as needed for server information.
		/// </summary>
		/// <param name="row">Datarow</param>
		/// <param name="columnName">Column name</param>
		/// <returns>string</returns>
		public static string ParseString(System.Data.DataRow row, string columnName)
		{
			// A missing column or DBNull gives an empty string, never null.
			string rv = string.Empty;
			if (row.Table.Columns.Contains(columnName))
			{
				object objValue = row[columnName];
				if (objValue != System.DBNull.Value)
				{
					rv = objValue.ToString();
				}
			}
			return rv;
		}

		//FpServerLib ParseBoolean
		/// <summary>
		/// Parses boolean data type as needed for server information.
		/// </summary>
		/// <param name="row">Datarow</param>
		/// <param name="columnName">Column name</param>
		/// <returns>bool</returns>
		public static bool ParseBoolean(System.Data.DataRow row, string columnName)
		{
			bool rv = false;
			if (row.Table.Columns.Contains(columnName))
			{
				object objValue = row[columnName];
				if (objValue != System.DBNull.Value)
				{
					// Convert.ToBoolean accepts "True" or "False" text and numbers, where any
					// nonzero number is true. Other text throws FormatException.
					return Convert.ToBoolean(objValue);
				}
			}
			return rv;
		}

		//FpServerLib ParseDecimal
		/// <summary>
		/// Parses decimal data type as needed for server information.
		/// </summary>
		/// <param name="row">Datarow</param>
		/// <param name="columnName">Column name</param>
		/// <returns>decimal</returns>
		public static decimal ParseDecimal(System.Data.DataRow row, string columnName)
		{
			decimal rv = 0.0M;
			if (row.Table.Columns.Contains(columnName))
			{
				object objValue = row[columnName];
				if (objValue != System.DBNull.Value)
				{
					// Convert.ToDecimal throws on non-numeric text. A missing column or DBNull
					// gives 0.
					return Convert.ToDecimal(objValue);
				}
			}
			return rv;
		}

		//FpServerLib ParseDateTime
		/// <summary>
		/// Parses datetime data type as needed for server information.
		/// </summary>
		/// <param name="row">Datarow</param>
		/// <param name="columnName">Column name</param>
		/// <returns>DateTime</returns>
		public static DateTime ParseDateTime(System.Data.DataRow row, string columnName)
		{
			DateTime rv = System.DateTime.MinValue;
			if (row.Table.Columns.Contains(columnName))
			{
				object objValue = row[columnName];
				if (objValue != System.DBNull.Value)
				{
					string objValueStr = objValue.ToString();
					if (!String.IsNullOrEmpty(objValueStr))
					{
						// TryParse writes MinValue on failure, so unparseable text also yields
						// DateTime.MinValue. Parsing uses the current culture.
						System.DateTime.TryParse(objValueStr, out rv);
					}
				}
			}
			return rv;
		}

		//FpServerLib ParseEnum
		/// <summary>
		/// Parses enum data type as needed for server information.
		/// </summary>
		/// <param name="row">Datarow</param>
		/// <param name="columnName">Column name</param>
		/// <param name="defaultValue">default value</param>
		/// <returns>Enum</returns>
		public static T ParseEnum<T>(System.Data.DataRow row, string columnName, T defaultValue)
		{
			T rv = defaultValue;
			if (row.Table.Columns.Contains(columnName))
			{
				object objValue = row[columnName];
				if (objValue != System.DBNull.Value)
				{
					string objValueStr = objValue.ToString();
					if (!String.IsNullOrEmpty(objValueStr))
					{
						try
						{
							// Enum.Parse is case-sensitive and accepts numeric text such as "2"
							// even when no member has that value. Any failure, including a T that
							// is not an enum, returns defaultValue.
							return (T)Enum.Parse(typeof(T), objValueStr);
						}
						catch (Exception)
						{
						}
					}
				}
			}
			return rv;
		}
	}
}
