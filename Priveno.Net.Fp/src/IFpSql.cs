/*
 * Declares the contract FpSql fulfils: write-only connection setup plus the text, stored
 * procedure, query and bulk insert calls. Callers can then depend on the interface and substitute
 * another implementation.
 */
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Priveno.Net.Fp
{
    public interface IFpSql
    {
        /// <summary>
        /// Both connection members are setters only; in FpSql, assigning one of them clears the
        /// other.
        /// </summary>
        SqlConnection SqlConn { set; }
        string ConnString { set; }
            
        int SqlComm(string sql, ref string message);
        SqlCommand SqlSpGetCommandParams(string spName);
        Task<string> SqlCommAsync(string sql);
	    int SqlSpComm(string spName, object[] objParams, ref string strMessage);
	    /// <summary>
	    /// Overloads taking a SqlCommand expect one prepared by SqlSpGetCommandParams, and FpSql
	    /// disposes that command before returning.
	    /// </summary>
	    int SqlSpComm(string spName, SqlCommand cmm, object[] objParams, ref string strMessage);
	    Task<string> SqlSpCommAsync(string spName, object[] objParams);
	    Task<string> SqlSpCommAsync(string spName, SqlCommand cmm, object[] objParams);
	    DataTable SqlSpQuery(string spName, object[] objParams, string strTableName, ref string strMessage);
	    DataTable SqlSpQuery(string spName, SqlCommand cmm, object[] objParams, string strTableName, ref string strMessage);
	    DataSet SqlSpQueryDs(string spName, object[] objParams, ref string strMessage);
	    DataSet SqlSpQueryDs(string spName, SqlCommand cmm, object[] objParams, ref string strMessage);
        DataTable SqlQuery(string sql, string name, ref string message);
        DataSet SqlQueryDs(string sql, string name, ref string message);
        Task<string> SqlBulkInsertAsync(DataTable dataTable, string destinationTableName);
        string SqlBulkInsert(DataTable dataTable, string destinationTableName);
	}
}
