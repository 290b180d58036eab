/*
 * Wraps ADO.NET access to a SQL Server database behind one object that holds either a connection
 * string or a supplied SqlConnection, and assigning one of the two clears the other. Stored
 * procedure calls either derive the parameter list from the server on each call or take a
 * SqlCommand already derived by SqlSpGetCommandParams. In both cases they copy positional values
 * into the parameters after the return value, then run the procedure for its return code, a
 * DataTable or a DataSet. Plain SQL text runs as a non-query or a query, and the bulk inserts copy
 * a DataTable into a server table. Most failures come back as a message string instead of being
 * thrown.
 */
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Threading.Tasks;

namespace Priveno.Net.Fp
{
	public class FpSql : IFpSql
	{
		/// <summary>
		/// Connection string from which Connection() builds a fresh SqlConnection whenever no
		/// connection is stored; most methods check that it is not empty before doing any work.
		/// </summary>
		private string _strConn;
		/// <summary>
		/// Connection set through the constructor or SqlConn; when not null it takes precedence in
		/// Connection(), and the bulk inserts leave it open afterwards.
		/// </summary>
		private SqlConnection _sqlConn;

		/// <summary>
		/// Leaves both fields unset, so a connection string or connection is expected through
		/// ConnString or SqlConn before use.
		/// </summary>
		public FpSql()
		{

		}

		/// <summary>
		/// Stores the given connection and empties the connection string, the same way the SqlConn
		/// setter does.
		/// </summary>
		public FpSql(SqlConnection sqlConn)
		{
			_sqlConn = sqlConn;
			_strConn = "";
		}

		/// <summary>
		/// Goes through the ConnString setter, which already clears any stored connection, so the
		/// following null assignment repeats that.
		/// </summary>
		public FpSql(string strConnString)
		{
			ConnString = strConnString;
			_sqlConn = null;
		}

		/// <summary>
		/// Write-only; assigning a string drops any stored connection, so later calls build their
		/// own connections from the string.
		/// </summary>
		public string ConnString
		{
			set
			{
				_strConn = value;
				_sqlConn = null;
			}
		}

		/// <summary>
		/// sets the sql connection
		/// </summary>
		public SqlConnection SqlConn
		{
			set
			{
				_sqlConn = value;
				_strConn = "";
			}
		}

		/// <summary>
		/// gets a sql connection
		/// </summary>
		private SqlConnection Connection()
		{
			// With no stored connection, each call gets a new SqlConnection that only the bulk
			// inserts dispose. A stored connection is handed back as is and shared by every call.
			if (_sqlConn == null)
			{
				return new SqlConnection
				{
					ConnectionString = _strConn
				};
			}

			return _sqlConn;
		}

		/// <summary>
		/// gets the parameters from a stored procedure
		/// </summary>
		/// <param name="spName">Store procedure name</param>
		public SqlCommand SqlSpGetCommandParams(string spName)
		{
			// Builds a stored procedure command whose parameter collection is filled from the
			// server, for use with the overloads that take a SqlCommand. With an empty connection
			// string the command comes back with no text, connection or parameters. The command is
			// not disposed here, so the caller owns it.
			var cmm = new SqlCommand();

			if (_strConn != "")
			{
				var cnn = Connection();
				cmm.CommandText = spName;
				cmm.Connection = cnn;
				cmm.CommandType = CommandType.StoredProcedure;

				// Opens only when closed, so an already open stored connection is reused; the
				// finally below closes it either way, and a failed derivation leaves no connection
				// open.
				if (cnn.State == System.Data.ConnectionState.Closed)
				{
					cnn.Open();
				}
				try
				{
					// DeriveParameters asks the server for the procedure's parameters; the first
					// entry is the return value, which the execute methods later read back as
					// Parameters[0].
					SqlCommandBuilder.DeriveParameters(cmm);

					foreach (SqlParameter o in cmm.Parameters)
					{
						// For a table-valued parameter, keep only the part after the first dot
						// when another dot follows. A three-part TypeName such as db.dbo.IdList
						// becomes dbo.IdList, while a two-part dbo.IdList is left as it is.
						if (o.SqlDbType == SqlDbType.Structured)
						{
							var tmp = o.TypeName;
							var p1 = tmp.IndexOf(".");
							if (p1 != -1)
							{
								tmp = tmp.Substring(p1 + 1);
								if (tmp.Contains("."))
								{
									o.TypeName = tmp;
								}
							}
						}
					}
				}

				finally
				{
					cnn.Close();
				}
			}

			return cmm;

		}
		

	    /// <summary>
	    /// Derives the procedure's parameters, fills them from objParams, executes, and returns the
	    /// procedure's return value with strMessage set to OK. Any failure sets strMessage to the
	    /// exception text and returns -1; an empty connection string also returns -1 with its own
	    /// message.
	    /// </summary>
	    public int SqlSpComm(string spName, object[] objParams, ref string strMessage)
	    {
	        // Obtained before the try, so an exception raised while building the connection is
	        // thrown to the caller instead of being turned into a message.
	        var cnn = Connection();
	        var cmm = new SqlCommand();

	        try
	        {
	            if (_strConn != "")
	            {
	                cmm.CommandText = spName;
	                cmm.Connection = cnn;
	                cmm.CommandType = CommandType.StoredProcedure;

	                if (cnn.State == System.Data.ConnectionState.Closed)
	                {
	                    cnn.Open();
	                }
	                try
	                {
	                    // get the parameteers

	                    SqlCommandBuilder.DeriveParameters(cmm);

	                    foreach (SqlParameter o in cmm.Parameters)
	                    {
	                        if (o.SqlDbType == SqlDbType.Structured)
	                        {
	                            var tmp = o.TypeName;
	                            var p1 = tmp.IndexOf(".");
	                            if (p1 != -1)
	                            {
	                                tmp = tmp.Substring(p1 + 1);
	                                if (tmp.Contains("."))
	                                {
	                                    o.TypeName = tmp;
	                                }
	                            }
	                        }
	                    }
	                }

	                finally
	                {
	                    // Closing here and reopening before execution means a stored connection
	                    // that was open on entry is closed when the method returns.
	                    cnn.Close();
	                }

	                // Clamps to the smaller of the two counts, because values go in by position
	                // starting at Parameters[1] while Parameters[0] holds the return value. With 2
	                // values and 4 parameters, iML12 is 1, so values 0 and 1 land in parameters 1
	                // and 2 and parameter 3 gets no value. An empty array gives -1 and skips the
	                // loop; a null array throws and the outer catch reports it.
	                int iML12;
	                if ((objParams.Length - 1) > (cmm.Parameters.Count - 1))
	                {
	                    iML12 = cmm.Parameters.Count - 1;
	                }
	                else
	                {
	                    iML12 = objParams.Length - 1;
	                }
	                for (var i = 0; i <= iML12; i++)
	                {
	                    cmm.Parameters[i + 1].Value = objParams[i];
	                }
	                // A second Open is needed because the finally above closed the connection
	                // after derivation.
	                try
	                {
	                    cnn.Open();
	                    cmm.ExecuteNonQuery();
	                    // Reads the return value parameter, which a stored procedure always fills
	                    // with an int, so the cast holds after a successful execution.
	                    var ret = (int) cmm.Parameters[0].Value;

	                    strMessage = "OK";
	                    return ret;
	                }
	                catch (System.Exception ex)
	                {
	                    strMessage = ex.Message;
	                    return -1;
	                }
	                finally
	                {
	                    cnn.Close();
	                }
	            }
	            else
	            {
	                strMessage = "Connection string not defined";
	                return -1;
	            }
	        }
	        catch (System.Exception ex)
	        {
	            strMessage = ex.Message;
	            return -1;
	        }
	        finally
	        {
	            cmm.Dispose();
	        }
	    }


	    /// <summary>
	    /// Runs a command prepared earlier, usually by SqlSpGetCommandParams, which skips the
	    /// server round trip for deriving parameters. The caller's command is disposed on every
	    /// path, so each call needs a fresh one.
	    /// </summary>
	    public int SqlSpComm(string spName, SqlCommand cmm, object[] objParams, ref string strMessage)
	    {
	        var cnn = Connection();

	        try
	        {
	            if (_strConn != "")
	            {

	                int iML4;
	                // Uses the same positional clamp as the overload that derives parameters:
	                // values start at Parameters[1].
	                if ((objParams.Length - 1) > (cmm.Parameters.Count - 1))
	                {
	                    iML4 = cmm.Parameters.Count - 1;
	                }
	                else
	                {
	                    iML4 = objParams.Length - 1;
	                }
	                for (var i = 0; i <= iML4; i++)
	                {
	                    cmm.Parameters[i + 1].Value = objParams[i];
	                }


	                try
	                {
	                    // cnn comes from Connection(), so the command is pointed at it before it is
	                    // opened and runs on that connection.
	                    cmm.Connection = cnn;
	                    cnn.Open();
	                    cmm.ExecuteNonQuery();
	                    var ret = (int) cmm.Parameters[0].Value;

	                    strMessage = "OK";
	                    return ret;
	                }
	                catch (System.Exception ex)
	                {
	                    strMessage = ex.Message;
	                    return -1;
	                }
	                finally
	                {
	                    cnn.Close();
	                }
	            }
	            else
	            {
	                strMessage = "Connection string not defined";
	                return -1;
	            }
	        }
	        catch (System.Exception ex)
	        {
	            strMessage = ex.Message;
	            return -1;
	        }
	        finally
	        {
	            cmm.Dispose();
	        }
	    }


	    /// <summary>
	    ///  call the store procedure, and return the first parameter as a string or the error message
	    /// </summary>
	    /// <param name="spName">store procedure name</param>
	    /// <param name="objParams">parameter array</param>
	    public async Task<string> SqlSpCommAsync(string spName, object[] objParams)
	    {
	        // Follows the same steps as the synchronous SqlSpComm, but with no separate message.
	        // The result is either the return value in the invariant culture, for example "5" or
	        // "-1", or an error text, so a caller tells them apart by parsing.
	        var cnn = Connection();
	        var cmm = new SqlCommand();

	        try
	        {
	            if (_strConn != "")
	            {
	                cmm.CommandText = spName;
	                cmm.Connection = cnn;
	                cmm.CommandType = CommandType.StoredProcedure;

	                if (cnn.State == System.Data.ConnectionState.Closed)
	                {
	                    cnn.Open();
	                }
	                try
	                {
	                    // get the parameteers

	                    SqlCommandBuilder.DeriveParameters(cmm);

	                    foreach (SqlParameter o in cmm.Parameters)
	                    {
	                        if (o.SqlDbType == SqlDbType.Structured)
	                        {
	                            var tmp = o.TypeName;
	                            var p1 = tmp.IndexOf(".");
	                            if (p1 != -1)
	                            {
	                                tmp = tmp.Substring(p1 + 1);
	                                if (tmp.Contains("."))
	                                {
	                                    o.TypeName = tmp;
	                                }
	                            }
	                        }
	                    }
	                }

	                finally
	                {
	                    cnn.Close();
	                }

	                int iML4;
	                if ((objParams.Length - 1) > (cmm.Parameters.Count - 1))
	                {
	                    iML4 = cmm.Parameters.Count - 1;
	                }
	                else
	                {
	                    iML4 = objParams.Length - 1;
	                }
	                for (var i = 0; i <= iML4; i++)
	                {
	                    cmm.Parameters[i + 1].Value = objParams[i];
	                }

	                try
	                {
	                    cnn.Open();
	                    await cmm.ExecuteNonQueryAsync();
	                    // The invariant culture keeps a negative return code formatted as -5
	                    // whatever the thread culture is.
	                    var ret = ((int)cmm.Parameters[0].Value).ToString(CultureInfo.InvariantCulture);

	                    return ret;
	                }
	                catch (System.Exception ex)
	                {
	                    return ex.Message;
	                }
	                finally
	                {
	                    cnn.Close();
	                }
	                
	            }
	            else
	            {
	                return "Connection string not defined";
	            }
	        }
	        catch (System.Exception ex)
	        {
	            return ex.Message;
	        }
	        finally
	        {
	            cmm.Dispose();
	        }
	    }


	    /// <summary>
		///  call the store procdure, and return the first parameter as a string or the error message
		/// </summary>
		/// <param name="spName">store procdure name</param>
		/// <param name="cmm">SqlCommand <see cref="SqlCommand"/></param>
		/// <param name="objParams">parameter array</param>
		public async Task<string> SqlSpCommAsync(string spName, SqlCommand cmm, object[] objParams)
	    {
	        // Works like the async overload above, but with a command from the caller. The command
	        // is pointed at Connection() before opening and is disposed on return.
	        var cnn = Connection();

	        try
	        {
	            if (_strConn != "")
	            {
	                int iML4;
	                if ((objParams.Length - 1) > (cmm.Parameters.Count - 1))
	                {
	                    iML4 = cmm.Parameters.Count - 1;
	                }
	                else
	                {
	                    iML4 = objParams.Length - 1;
	                }
	                for (var i = 0; i <= iML4; i++)
	                {
	                    cmm.Parameters[i + 1].Value = objParams[i];
	                }
	                try
	                {
	                    cmm.Connection = cnn;
	                    cnn.Open();
	                    await cmm.ExecuteNonQueryAsync();
	                    var ret = ((int)cmm.Parameters[0].Value).ToString(CultureInfo.InvariantCulture);

	                   return ret;
	                }
	                catch (System.Exception ex)
	                {
	                    return ex.Message;
	                }
	                finally
	                {
	                    cnn.Close();
	                }
	            }
	            else
	            {
	                return "Connection string not defined";
	            }
	        }
	        catch (System.Exception ex)
	        {
	            return ex.Message;
	        }
	        finally
	        {
	            cmm.Dispose();
	        }
	    }

	    /// <summary>
		///  call the store procdure with, return the resultset  as a datatable
		/// </summary>
		/// <param name="spName">store procdure name</param>
		/// <param name="objParams">parameter array</param>
		/// <param name="strTableName">resultset name</param>
		/// <param name="strMessage">if error return OK or exception message</param>
		public DataTable SqlSpQuery(string spName, object[] objParams, string strTableName, ref string strMessage)
	    {
	        // Derives parameters on an opened connection, closes it, fills in the values, and lets
	        // SqlDataAdapter.Fill open and close the connection again to read the result into a
	        // DataTable named strTableName. On failure it returns null with the exception text in
	        // strMessage.
	        var cnn = Connection();
	        var cmm = new SqlCommand();

	        try
	        {
	            if (_strConn != "")
	            {
	                cmm.CommandText = spName;
	                cmm.Connection = cnn;
	                cmm.CommandType = CommandType.StoredProcedure;

	                if (cnn.State == System.Data.ConnectionState.Closed)
	                {
	                    cnn.Open();
	                }
	                try
	                {
	                    // get the parameteers

	                    SqlCommandBuilder.DeriveParameters(cmm);

	                    foreach (SqlParameter o in cmm.Parameters)
	                    {
	                        if (o.SqlDbType == SqlDbType.Structured)
	                        {
	                            var tmp = o.TypeName;
	                            var p1 = tmp.IndexOf(".");
	                            if (p1 != -1)
	                            {
	                                tmp = tmp.Substring(p1 + 1);
	                                if (tmp.Contains("."))
	                                {
	                                    o.TypeName = tmp;
	                                }
	                            }
	                        }
	                    }

	                }

	                finally
	                {
	                    cnn.Close();
	                }

	                int iML4;
	                if ((objParams.Length - 1) > (cmm.Parameters.Count - 1))
	                {
	                    iML4 = cmm.Parameters.Count - 1;
	                }
	                else
	                {
	                    iML4 = objParams.Length - 1;
	                }
	                for (var i = 0; i <= iML4; i++)
	                {
	                    cmm.Parameters[i + 1].Value = objParams[i];
	                }

	                DataTable dt;
	                // Fill opens a closed connection itself and returns it to closed, so no
	                // explicit Open is needed here; only the first result set goes into the table.
	                using (var da = new SqlDataAdapter(cmm))
	                {
	                    dt = new DataTable(strTableName);
	                    da.Fill(dt);
	                }


	                strMessage = "OK";
	                return dt;
	            }
	            else
	            {
	                strMessage = "Connection string not defined";
	                return null;
	            }
	        }
	        catch (System.Exception ex)
	        {
	            strMessage = ex.Message;
	            return null;
	        }
	        finally
	        {
	            cmm.Dispose();
	        }
	    }


	    /// <summary>
		///  call the store procdure with, return the resultset  as a datatable
		/// </summary>
		/// <param name="spName">store procdure name</param>
		/// <param name="cmm">SqlCommand <see cref="SqlCommand"/></param>
		/// <param name="objParams">parameter array</param>
		/// <param name="strTableName">resultset name</param>
		/// <param name="strMessage">if error return OK or exception message</param>
		public DataTable SqlSpQuery(string spName, SqlCommand cmm, object[] objParams, string strTableName, ref string strMessage)
	    {
	        // No connection is assigned here, so Fill runs on whatever connection the caller's
	        // command already carries, such as the one SqlSpGetCommandParams set.
	        try
	        {
	            if (_strConn != "")
	            {
	                int iML4;
	                if ((objParams.Length - 1) > (cmm.Parameters.Count - 1))
	                {
	                    iML4 = cmm.Parameters.Count - 1;
	                }
	                else
	                {
	                    iML4 = objParams.Length - 1;
	                }
	                for (var i = 0; i <= iML4; i++)
	                {
	                    cmm.Parameters[i + 1].Value = objParams[i];
	                }
	                DataTable dt;
	                using (var da = new SqlDataAdapter(cmm))
	                {
	                    dt = new DataTable(strTableName);
	                    da.Fill(dt);
	                }
	                strMessage = "OK";
	                return dt;
	            }
	            else
	            {
	                strMessage = "Connection string not defined";
	                return null;
	            }
	        }
	        catch (System.Exception ex)
	        {
	            strMessage = ex.Message;
	            return null;
	        }
	        finally
	        {
	            cmm.Dispose();
	        }
	    }


	    /// <summary>
		///  call the store procdure with, return the resultset  as a dataset
		/// </summary>
		/// <param name="spName">store procdure name</param>
		/// <param name="objParams">parameter array</param>
		/// <param name="strMessage">if error return OK or exception message</param>
		public DataSet SqlSpQueryDs(string spName, object[] objParams, ref string strMessage)
	    {
	        // Works like SqlSpQuery, but the adapter fills a DataSet that gets one table per
	        // result set, named Table, Table1 and so on by the adapter's defaults.
	        var cnn = Connection();
	        var cmm = new SqlCommand();

	        try
	        {
	            if (_strConn != "")
	            {
	                cmm.CommandText = spName;
	                cmm.Connection = cnn;
	                cmm.CommandType = CommandType.StoredProcedure;

	                if (cnn.State == System.Data.ConnectionState.Closed)
	                {
	                    cnn.Open();
	                }
	                try
	                {
	                    // get the parameteers

	                    SqlCommandBuilder.DeriveParameters(cmm);

	                    foreach (SqlParameter o in cmm.Parameters)
	                    {
	                        if (o.SqlDbType == SqlDbType.Structured)
	                        {
	                            var tmp = o.TypeName;
	                            var p1 = tmp.IndexOf(".");
	                            if (p1 != -1)
	                            {
	                                tmp = tmp.Substring(p1 + 1);
	                                if (tmp.Contains("."))
	                                {
	                                    o.TypeName = tmp;
	                                }
	                            }
	                        }
	                    }
	                }

	                finally
	                {
	                    cnn.Close();
	                }

	                int iML4;
	                if ((objParams.Length - 1) > (cmm.Parameters.Count - 1))
	                {
	                    iML4 = cmm.Parameters.Count - 1;
	                }
	                else
	                {
	                    iML4 = objParams.Length - 1;
	                }
	                for (var i = 0; i <= iML4; i++)
	                {
	                    cmm.Parameters[i + 1].Value = objParams[i];
	                }

	                DataSet ds;
	                using (var da = new SqlDataAdapter(cmm))
	                {
	                    ds = new DataSet();
	                    da.Fill(ds);
	                }

	                strMessage = "OK";
	                return ds;
	            }
	            else
	            {
	                strMessage = "Connection string not defined";
	                return null;
	            }
	        }
	        catch (System.Exception ex)
	        {
	            strMessage = ex.Message;
	            return null;
	        }
	        finally
	        {
	            cmm.Dispose();
	        }
	    }


	    /// <summary>
		///  call the store procdure with, return the resultset  as a dataset
		/// </summary>
		/// <param name="spName">store procdure name</param>
		/// <param name="cmm">SqlCommand <see cref="SqlCommand"/></param>
		/// <param name="objParams">parameter array</param>
		/// <param name="strMessage">if error return OK or exception message</param>
		public DataSet SqlSpQueryDs(string spName, SqlCommand cmm, object[] objParams, ref string strMessage)
		{
			var cnn = Connection();

			try
			{
				if (_strConn != "")
				{

				    int iML4;
				    if ((objParams.Length - 1) > (cmm.Parameters.Count - 1))
				    {
				        iML4 = cmm.Parameters.Count - 1;
				    }
				    else
				    {
				        iML4 = objParams.Length - 1;
				    }
				    for (var i = 0; i <= iML4; i++)
				    {
				        cmm.Parameters[i + 1].Value = objParams[i];
				    }
				    DataSet ds;
				    // Runs on the connection the caller's command carries; the command is disposed
				    // in the finally, as in the other overloads that take one.
				    using (var da = new SqlDataAdapter(cmm))
				    {
				        ds = new DataSet();
				        da.Fill(ds);
				    }

				    strMessage = "OK";
				    return ds;
				}
				else
				{
					strMessage = "Connection string not defined";
					return null;
				}
			}
			catch (System.Exception ex)
			{
				strMessage = ex.Message;
				return null;
			}
			finally
			{
				cmm.Dispose();
			}
		}


		/// <summary>
		///  make a sql command to the database
		/// </summary>
		public int SqlComm(string sql, ref string message)
	    {
	        // Runs sql as text and returns the affected row count with message OK. Any failure, or
	        // an empty connection string, returns 0 with the reason in message.
	        var cnn = Connection();
	        var cmm = new SqlCommand();

	        try
	        {
	            if (_strConn != "")
	            {
	                cmm.CommandText = sql;
	                cmm.Connection = cnn;
	                cmm.CommandType = CommandType.Text;

	                if (cnn.State == System.Data.ConnectionState.Closed)
	                {
	                    cnn.Open();
	                }


	                try
	                {
	                    // ExecuteNonQuery counts rows touched by INSERT, UPDATE and DELETE and
	                    // gives -1 for other statements, so -1 can come back together with OK.
	                    var res = cmm.ExecuteNonQuery();
	                    message = "OK";
	                    return res;
	                }
	                catch (System.Exception ex)
	                {
	                    message = ex.Message;
	                    return 0;
	                }
	                finally
	                {
	                    cnn.Close();
	                }
	            }
	            message = "Connection string not defined";
	            return 0;
	        }
	        catch (System.Exception ex)
	        {
	            message = ex.Message;
	            return 0;
	        }
	        finally
	        {
	            cmm.Dispose();
	        }
	    }


	    /// <summary>
		///  make a sql command to the database async
		/// </summary>
		public async Task<string> SqlCommAsync(string sql)
	    {
	        // The row count comes back as invariant text, for example "3", with the exception text
	        // or the not-defined message returned in its place on failure.
	        var cnn = Connection();
	        var cmm = new SqlCommand();

	        try
	        {
	            if (_strConn != "")
	            {
	                cmm.CommandText = sql;
	                cmm.Connection = cnn;
	                cmm.CommandType = CommandType.Text;

	                // ExecuteNonQueryAsync requires an open connection, so the connection is
	                // opened synchronously first unless it is already open.
	                if (cnn.State == System.Data.ConnectionState.Closed)
	                {
	                    cnn.Open();
	                }
	                try
	                {
	                    var res = await cmm.ExecuteNonQueryAsync();
	                    return res.ToString(CultureInfo.InvariantCulture);
	                }
	                catch (System.Exception ex)
	                {
	                    return ex.Message;
	                }
	                finally
	                {
	                    cnn.Close();
	                }
	            }
	            else
	            {
	                return "Connection string not defined";
	            }
	        }
	        catch (System.Exception ex)
	        {
	            return ex.Message;
	        }
	        finally
	        {
	            cmm.Dispose();
	        }
	    }

		/// <summary>
		///  make a sql query to the database and return a datatable
		/// </summary>
		public DataTable SqlQuery(string sql, string name, ref string message)
		{
			// The connection is fetched only after the connection-string check; Fill opens it if
			// it is closed and closes it again, and name becomes the DataTable's TableName.
			var cmm = new SqlCommand();

			try
			{
				if (_strConn != "")
				{
					var cnn = Connection();
					cmm.CommandText = sql;
					cmm.Connection = cnn;
					cmm.CommandType = CommandType.Text;

					DataTable dt;
					using (var da = new SqlDataAdapter(cmm))
					{
						dt = new DataTable(name);
						da.Fill(dt);
					}

					message = "OK";
					return dt;

				}
				else
				{
					message = "Connection string not defined";
					return null;
				}
			}
			catch (System.Exception ex)
			{
				message = ex.Message;
				return null;
			}
			finally
			{
				cmm.Dispose();
			}
		}


		/// <summary>
		///  make a sql query to the database and return a dataset
		/// </summary>
		public DataSet SqlQueryDs(string sql, string name, ref string message)
		{
			// Each result set returned by sql becomes one table in the returned DataSet, filled
			// the same way as in SqlQuery.
			var cmm = new SqlCommand();

			try
			{
				if (_strConn != "")
				{
					var cnn = Connection();
					cmm.CommandText = sql;
					cmm.Connection = cnn;
					cmm.CommandType = CommandType.Text;

					DataSet ds;
					using (var da = new SqlDataAdapter(cmm))
					{
						ds = new DataSet();
						da.Fill(ds);
					}

					message = "OK";
					return ds;

				}
				else
				{
					message = "Connection string not defined";
					return null;
				}
			}
			catch (System.Exception ex)
			{
				message = ex.Message;
				return null;
			}
			finally
			{
				cmm.Dispose();
			}
		}

        /// <summary>
        /// fast copy of data table to destination
        /// </summary>
        /// <param name="dataTable">Datatable</param>
        /// <param name="destinationTableName">Name</param>
        /// <returns></returns>
        public async Task<string> SqlBulkInsertAsync(DataTable dataTable, string destinationTableName)
        {
            // The connection is opened outside any try block, so an open failure throws instead of
            // returning a message. A new connection from the connection string is closed after the
            // copy; a supplied connection is left open.
            var con = Connection();
            if (con.State == System.Data.ConnectionState.Closed)
                con.Open();

            // With no column mappings added, SqlBulkCopy matches dataTable columns to destination
            // columns by ordinal position, so the column order has to line up with the destination
            // table.
            using (var bulkCopy = new SqlBulkCopy(con))
            {
                bulkCopy.DestinationTableName = destinationTableName;
                try
                {
                    await bulkCopy.WriteToServerAsync(dataTable);
                    return "OK";
                }
                catch (System.Exception ex)
                {
                    return ex.Message;
                }
                finally
                {
                    if (_sqlConn == null)
                        con.Dispose();
                }
            }

        }

        /// <summary>
        /// fast copy of data table to destination
        /// </summary>
        /// <param name="dataTable">Datatable</param>
        /// <param name="destinationTableName">Name of destintation table</param>
        /// <returns></returns>
        public string SqlBulkInsert(DataTable dataTable, string destinationTableName)
        {
            // Same as the async form: open failures throw, and only a new connection from the
            // connection string is closed after the copy.
            var con = Connection();
            if (con.State == System.Data.ConnectionState.Closed)
                con.Open();

            // Batch size and timeout keep SqlBulkCopy's defaults, so all rows go in one operation
            // under the default timeout.
            using (var bulkCopy = new SqlBulkCopy(con))
            {
                bulkCopy.DestinationTableName = destinationTableName;
                try
                {
                    bulkCopy.WriteToServer(dataTable);
                    return "OK";
                }
                catch (System.Exception ex)
                {
                    return ex.Message;
                }
                finally
                {
                    if (_sqlConn == null)
                        con.Dispose();
                }
            }

        }
    }
}
