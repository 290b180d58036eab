/*
 * Checks credentials and device status through stored procedures run by the FpSql passed to the
 * constructor. Both validation methods map the procedure's integer result the same way: 0 rejects,
 * 1 accepts, 2 hands off to DoDirectoryAuthentication, and anything else rejects. Detail is
 * reported through the ref message, which SqlSpComm also sets and which must read "OK" before the
 * integer is trusted.
 */
using System;
using System.Data;

namespace Priveno.Net.Fp
{
  /// <summary>
  /// Authentication services.
  /// </summary>
  public class FpAuthenticateSupport
    : FpCryptoSupport
  {
    /// <summary>
    /// Supplied by the constructor; every database call in this class goes through it.
    /// </summary>
    private FpSql _fpSql;

    public FpAuthenticateSupport(FpSql objFpSql)
    {
      _fpSql = objFpSql;
    }

    /// <summary>
    /// Validate username, password, deviceId and strongId.
    /// </summary>
    public bool ValidateUserAndDevice(string sysKey, string userName, string password, string deviceId, string deviceStrongId, ref string message)
    {
      try
      {
        // The empty string fills the fourth procedure argument, as it also does in
        // CheckUserNamePassword.
        object[] oParams = new object[] { sysKey, userName, password, "", deviceId, deviceStrongId };

        int intResult = _fpSql.SqlSpComm("zpxmValidateUserAndDevice", oParams, ref message);

        // SqlSpComm overwrites message; any value other than "OK" is reported as a DB error, and
        // the method returns false.
        if (message == "OK")
        {
          if (intResult == 0)
          {
            message = "Credentials invalid";
            return false;
          }
          else if (intResult == 1)
          {
            message = "OK";
            return true;
          }
          else if (intResult == 2)
          {
            return DoDirectoryAuthentication(sysKey, userName, password, ref message);
          }
          else
          {
            message = "Unexpected database response";
            return false;
          }
        }
        else
        {
          message = String.Format("DB Error: {0}", message);
        }
      }
      catch (Exception ex)
      {
        message = String.Format("Exception: {0}", ex.Message);
      }

      return false;
    }

    /// <summary>
    /// Validate user name and password (don't bother checking device).
    /// </summary>
    public bool CheckUserNamePassword(string sysKey, string userName, string password, ref string message)
    {
      int intResult = 0;

      try
      {
        object[] oParams1 = new object[] { sysKey };

        // The first call turns sysKey into a system id; if it does not answer "OK", the user check
        // is skipped and the same message falls through to the DB error branch.
        int systemId = _fpSql.SqlSpComm("zpxmSystem", oParams1, ref message);

        if (message == "OK")
        {
          object[] oParams = new object[] { systemId, userName, password, "" };

          intResult = _fpSql.SqlSpComm("zpxmValidateUser", oParams, ref message);
        }

        if (message == "OK")
        {
          if (intResult == 0)
          {
            message = "Credentials invalid";
            return false;
          }
          else if (intResult == 1)
          {
            message = "OK";
            return true;
          }
          else if (intResult == 2)
          {
            return DoDirectoryAuthentication(sysKey, userName, password, ref message);
          }
          else
          {
            message = "Unexpected database response";
            return false;
          }
        }
        else
        {
          message = String.Format("DB Error: {0}", message);
        }
      }
      catch (Exception ex)
      {
        message = String.Format("Exception: {0}", ex.Message);
      }

      return false;
    }

    public string GetDeviceStatus(string sysKey, string deviceId, string deviceStrongId)
    {
      try
      {
        object[] oParams = new object[] { sysKey, deviceId, deviceStrongId };

        string returnMsg = "";

        DataSet oDs = _fpSql.SqlSpQueryDs("zpxmGetDeviceStatus", oParams, ref returnMsg);

        if (returnMsg == "OK")
        {
          // A status is read only when the first table has exactly one row; zero or several rows
          // give "Unknown".
          if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count == 1)
          {
            return oDs.Tables[0].Rows[0]["DeviceStatus"].ToString();
          }

          return "Unknown";
        }
        else
        {
          // Error text comes back through the same string as a status, cut to 100 characters.
          return FpLib.TruncateString(returnMsg, 100);
        }
      }
      catch (Exception ex)
      {
        return FpLib.TruncateString(ex.Message, 100);
      }
    }

    public bool DoDirectoryAuthentication(string sysKey, string userName, string password, ref string message)
    {
      return false;
    }
  }
}
