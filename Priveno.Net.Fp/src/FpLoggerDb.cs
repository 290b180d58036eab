/*
 * Writes log items to a database through an FpSql built from a connection string, either one item
 * per stored procedure call or many at once through a bulk insert. WriteLog and WriteLogAsync
 * flatten an item into the same positional argument array, replacing nulls with defaults and
 * raising early dates to 1900-01-01. They send audit and security entries to one procedure and all
 * others to another. WriteLogs and WriteLogsAsync instead build a DataTable with MakeDataTable and
 * pass it, with a table name, to the bulk insert, returning its string result.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Priveno.Net.Fp
{
  /// <summary>
  /// a logger that writes entries to database.
  /// </summary>
  public class FpLoggerDb
    : IFpLogger
  {
    /// <summary>
    /// Created in the constructor and used by every write method.
    /// </summary>
    private IFpSql _sql;

    /// <summary>
    /// Returns a new logger on each call; nothing is cached.
    /// </summary>
    public static IFpLogger GetInstance(string connectionString)
    {
      return new FpLoggerDb(connectionString);
    }

    public FpLoggerDb(string connectionString)
    {
      _sql = new FpSql(connectionString);
    }

    public bool WriteLog(IFpLogItem logItem)
    {
      decimal logId = logItem.LogId;
      string sysKey = FpLib.NullToDefault(logItem.SysKey, "");
      string userKey = FpLib.NullToDefault(logItem.UserId, "");
      string deviceKey = FpLib.NullToDefault(logItem.DeviceId, "");
      // Fixed at 1 for single writes, while the bulk path takes the system id as a parameter.
      int sysId = 1;
      DateTime lastUpdated = DateTime.UtcNow;
      // Login name, device id and updated-by are copies of the user and device keys, not separate
      // inputs.
      string loginName = userKey;
      string deviceID = deviceKey;
      string lastUpdatedBy = userKey;

      // Dates not later than 1900-01-01 are replaced by that date, so a default value of year 1 is
      // sent as 1900-01-01.
      DateTime logDateTime = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
      if (logItem.LogDateTime != null && logItem.LogDateTime.DateTime > logDateTime)
      {
        logDateTime = logItem.LogDateTime.DateTime;
      }

      DateTime locDateTime = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
      if (logItem.LocDateTime != null && logItem.LocDateTime.DateTime > locDateTime)
      {
        locDateTime = logItem.LocDateTime.DateTime;
      }

      double lat = FpLib.NullToDefault(logItem.Lat, (double)0);
      double lon = FpLib.NullToDefault(logItem.Lon, (double)0);
      string logText = FpLib.NullToDefault(logItem.LogText, "");
      EntryType entryType = FpLib.NullToDefault(logItem.EntryType, EntryType.Debug);
      string appCode = FpLib.NullToDefault(logItem.AppName, "");
      string codePos = FpLib.NullToDefault(logItem.CodePos, "");
      string appBuild = FpLib.NullToDefault(logItem.AppBuild, "");
      decimal containerId = FpLib.NullToDefault(logItem.ContainerId, 0);
      string flagName = FpLib.NullToDefault(logItem.FlagName, "");
      string flagValue = FpLib.NullToDefault(logItem.FlagValue, "");
      string hmac256 = FpLib.NullToDefault(logItem.Hmac256, "");
      int keyVersion = FpLib.NullToDefault(logItem.KeyVersion, 0);

      // The array carries no parameter names, so position alone decides which value fills which
      // procedure argument; keep this order and the async copy below in step.
      object[] oParams = new object[] {
        userKey, deviceKey, sysKey, sysId, null, null,
        1, 1, lastUpdated, lastUpdatedBy, logId, deviceID,
        loginName, logDateTime, locDateTime, lat, lon, logText,
        entryType, appCode, codePos, appBuild, containerId,
        flagName, flagValue, hmac256, keyVersion
        };

      string returnMsg = "";

      // Audit and Security entries go to MpiaAuditLog; every other type, including the Debug
      // default, goes to MpiaLog.
      if (entryType == EntryType.Audit || entryType == EntryType.Security)
      {
        _sql.SqlSpComm("MpiaAuditLog", oParams, ref returnMsg);
      }
      else
      {
        _sql.SqlSpComm("MpiaLog", oParams, ref returnMsg);
      }

      // Success here means the procedure answered exactly "OK".
      return (returnMsg == "OK");
    }

    public async Task<bool> WriteLogAsync(IFpLogItem logItem)
    {
      decimal logId = logItem.LogId;
      string sysKey = FpLib.NullToDefault(logItem.SysKey, "");
      string userKey = FpLib.NullToDefault(logItem.UserId, "");
      string deviceKey = FpLib.NullToDefault(logItem.DeviceId, "");
      int sysId = 1;
      DateTime lastUpdated = DateTime.UtcNow;
      string loginName = userKey;
      string deviceID = deviceKey;
      string lastUpdatedBy = userKey;

      DateTime logDateTime = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
      if (logItem.LogDateTime != null && logItem.LogDateTime.DateTime > logDateTime)
      {
        logDateTime = logItem.LogDateTime.DateTime;
      }

      DateTime locDateTime = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
      if (logItem.LocDateTime != null && logItem.LocDateTime.DateTime > locDateTime)
      {
        locDateTime = logItem.LocDateTime.DateTime;
      }

      double lat = FpLib.NullToDefault(logItem.Lat, (double)0);
      double lon = FpLib.NullToDefault(logItem.Lon, (double)0);
      string logText = FpLib.NullToDefault(logItem.LogText, "");
      EntryType entryType = FpLib.NullToDefault(logItem.EntryType, EntryType.Debug);
      string appCode = FpLib.NullToDefault(logItem.AppName, "");
      string codePos = FpLib.NullToDefault(logItem.CodePos, "");
      string appBuild = FpLib.NullToDefault(logItem.AppBuild, "");
      decimal containerId = FpLib.NullToDefault(logItem.ContainerId, 0);
      string flagName = FpLib.NullToDefault(logItem.FlagName, "");
      string flagValue = FpLib.NullToDefault(logItem.FlagValue, "");
      string hmac256 = FpLib.NullToDefault(logItem.Hmac256, "");
      int keyVersion = FpLib.NullToDefault(logItem.KeyVersion, 0);

      object[] oParams = new object[] {
        userKey, deviceKey, sysKey, sysId, null, null,
        1, 1, lastUpdated, lastUpdatedBy, logId, deviceID,
        loginName, logDateTime, locDateTime, lat, lon, logText,
        entryType, appCode, codePos, appBuild, containerId,
        flagName, flagValue, hmac256, keyVersion
        };

      string returnMsg = "";

      if (entryType == EntryType.Audit || entryType == EntryType.Security)
      {
        returnMsg = await _sql.SqlSpCommAsync("MpiaAuditLog", oParams);
      }
      else
      {
        returnMsg = await _sql.SqlSpCommAsync("MpiaLog", oParams);
      }

      // Unlike WriteLog, success here is judged by FpLib.IsNumeric on the returned string rather
      // than by a match with "OK".
      return FpLib.IsNumeric(returnMsg);
    }

    /// <summary>
    /// Write a number of log items to a database table.
    /// </summary>
    /// <param name="logItems">the log items to write</param>
    /// <param name="tableName">the name of the table to which to write the log items</param>
    public async Task<string> WriteLogsAsync(int systemId, IEnumerable<IFpLogItem> logItems,
      string tableName, DateTime lastUpdated, string updatedBy)
    {
      // The whole batch is built in memory before anything is sent.
      DataTable foDv = MakeDataTable(systemId, logItems, lastUpdated, updatedBy);

      return await _sql.SqlBulkInsertAsync(foDv, tableName);
    }

    /// <summary>
    /// Write a number of log items to a database table.
    /// </summary>
    /// <param name="logItems">the log items to write</param>
    /// <param name="tableName">the name of the table to which to write the log items</param>
    public string WriteLogs(int systemId, IEnumerable<IFpLogItem> logItems,
      string tableName, DateTime lastUpdated, string updatedBy)
    {
      DataTable foDv = MakeDataTable(systemId, logItems, lastUpdated, updatedBy);

      return _sql.SqlBulkInsert(foDv, tableName);
    }

    private DataTable MakeDataTable(int systemId, IEnumerable<IFpLogItem> logItems, DateTime lastUpdated, string updatedBy)
    {
      // Columns follow the list in the comment below and give the shape the bulk insert receives.
      DataTable foDv = new DataTable("tblLog");

      // SysId, timestamp, guid, Active, LastUpdated, LastUpdatedBy, LogId, LogDateTime, LocDateTime, LocLat,
      // LocLon, LoginName, DeviceID, LogText, EntryType, CodePos, AppCode, AppBuild, ContainerId, FlagName,
      // FlagValue, Hmac256, KeyVersion

      foDv.Columns.Add("SysId", typeof(int));
      foDv.Columns.Add("timestamp", typeof(byte[]));
      foDv.Columns.Add("guid", typeof(System.Guid));
      foDv.Columns.Add("Active", typeof(bool));
      foDv.Columns.Add("LastUpdated", typeof(System.DateTime));
      foDv.Columns.Add("LastUpdatedBy", typeof(string));

      foDv.Columns.Add("LogId", typeof(decimal));
      foDv.Columns.Add("LogDateTime", typeof(DateTime));
      foDv.Columns.Add("LocDateTime", typeof(DateTime));
      foDv.Columns.Add("LocLat", typeof(double));
      foDv.Columns.Add("LocLon", typeof(double));
      foDv.Columns.Add("LoginName", typeof(string));
      foDv.Columns.Add("DeviceID", typeof(string));
      foDv.Columns.Add("LogText", typeof(string));
      foDv.Columns.Add("EntryType", typeof(string));
      foDv.Columns.Add("CodePos", typeof(string));
      foDv.Columns.Add("AppCode", typeof(string));
      foDv.Columns.Add("AppBuild", typeof(string));
      foDv.Columns.Add("ContainerId", typeof(decimal));
      foDv.Columns.Add("FlagName", typeof(string));
      foDv.Columns.Add("FlagValue", typeof(string));
      foDv.Columns.Add("Hmac256", typeof(string));
      foDv.Columns.Add("KeyVersion", typeof(int));

      foreach (IFpLogItem fpLogItem in logItems)
      {
        DataRow foRow = foDv.NewRow();

        foRow["SysId"] = systemId;
        // Every row leaves timestamp as DBNull.
        foRow["timestamp"] = DBNull.Value;
        // A new Guid is made per row, so writing the same items twice yields different guid
        // values.
        foRow["guid"] = System.Guid.NewGuid();
        foRow["Active"] = true;
        foRow["LastUpdated"] = lastUpdated;
        foRow["LastUpdatedBy"] = updatedBy;

        // Item values are copied as they are, without the null defaults and the 1900 floor that
        // WriteLog applies.
        foRow["LogId"] = fpLogItem.LogId;
        foRow["LogDateTime"] = fpLogItem.LogDateTime.DateTime;
        foRow["LocDateTime"] = fpLogItem.LocDateTime.DateTime;
        foRow["LocLat"] = fpLogItem.Lat;
        foRow["LocLon"] = fpLogItem.Lon;
        foRow["LoginName"] = fpLogItem.UserId;
        foRow["DeviceID"] = fpLogItem.DeviceId;
        foRow["LogText"] = fpLogItem.LogText;
        // EntryType is stored by its name as text, whereas WriteLog passes the enum value itself.
        foRow["EntryType"] = fpLogItem.EntryType.ToString();
        foRow["CodePos"] = fpLogItem.CodePos;
        foRow["AppCode"] = fpLogItem.AppName;
        foRow["AppBuild"] = fpLogItem.AppBuild;
        foRow["ContainerId"] = fpLogItem.ContainerId;
        foRow["FlagName"] = fpLogItem.FlagName;
        foRow["FlagValue"] = fpLogItem.FlagValue;
        foRow["Hmac256"] = fpLogItem.Hmac256;
        foRow["KeyVersion"] = fpLogItem.KeyVersion;

        foDv.Rows.Add(foRow);

        // Runs after each added row, leaving every row in the Unchanged state.
        foDv.AcceptChanges();
      }

      return foDv;
    }
  }
}
