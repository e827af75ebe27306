/*
 * Wraps SQLite access in two styles. An instance built from a database path keeps its own
 * connection for New_GetDataTable. Most static members open a fresh connection from
 * ConnectionString, which points at a database under the startup folder, run one statement and
 * close it. The helpers that take a connection by ref use the caller's connection, open it when
 * needed, leave it open and pass errors up. Most other members log failures to a shared log file
 * and return an empty table, 0, false or a table string. The bulk runners log each failing
 * statement and keep going.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Data.SQLite;

namespace SolroNor
{
    public class DataAccessSQLite
    {
        string _connectionString = Strings.StringTable.GetString3();
        /// <summary>
        /// Wraps the given path in a prefix and a suffix from the string table. Creates, but does
        /// not open, the connection that New_GetDataTable uses.
        /// </summary>
        public DataAccessSQLite(string _dbPath)
        {
            _connectionString = Strings.StringTable.GetString15() + _dbPath + Strings.StringTable.GetString16();
            cn = new SQLiteConnection(_connectionString);
        }
        SQLiteConnection cn = null;

        /// <summary>
        /// Opens the instance connection on demand and loads the rows of the query into a
        /// DataTable. On an exception the error is logged and the same table object is returned, so
        /// callers never see the exception.
        /// </summary>
        public DataTable New_GetDataTable(string query)
        {
            var dataTable = new DataTable();
            try
            {
                if (cn.State != ConnectionState.Open) cn.Open();
                var dataAdapter = new SQLiteCommand(cn);
                dataAdapter.CommandText = query;
                var reader = dataAdapter.ExecuteReader();
                dataTable.Load(reader);
                reader.Close();
                cn.Close();
                return dataTable;
            }
            catch (Exception ex)
            {
                string strErrFrameworkVerion = String.Format(Strings.StringTable.GetString4(), ex.Message, System.Environment.NewLine, ex.StackTrace, System.Environment.NewLine, DateTime.Now, System.Environment.NewLine);
                StreamWriter SendErrorToText = new StreamWriter(Strings.StringTable.GetString17(), true);
                SendErrorToText.Write(strErrFrameworkVerion);
                SendErrorToText.Close();
                return dataTable;
            }
            finally
            {
                // Runs on both the success and the failure path, so the instance connection is
                // released either way.
                cn.Close();
            }
        }


        /// <summary>
        /// Runs one statement on the caller's connection, opening it if it is closed and leaving it
        /// open afterwards. Returns the affected-row count that SQLite reports. Errors reach the
        /// caller.
        /// </summary>
        public static int ExecuteNonQuery(ref SQLiteConnection cnn, string sql)
        {
            try
            {
                if (cnn.State != ConnectionState.Open) cnn.Open();
                var cmd = new SQLiteCommand(sql, cnn);
                return cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {               
                throw ex;
            }
        }


        /// <summary>
        /// The connection is opened when closed and is not closed here on either path. The scalar
        /// is the first column of the first row. A null result, as for a query with no rows, gives
        /// the GetString3 value.
        /// </summary>
        public static string ExecuteScalar(ref SQLiteConnection cnn, string sql)
        {
            try
            {
                bool cnWasOpen = cnn.State == ConnectionState.Open;
                if (!cnWasOpen)
                    cnn.Open();
                SQLiteCommand cmd = new SQLiteCommand(sql, cnn);
                object result = cmd.ExecuteScalar();
                if (result != null)
                    return result.ToString();
                return Strings.StringTable.GetString3();
            }
            catch (Exception ex)
            {
                throw ex;
            }            
        }
       
        /// <summary>
        /// Fills a new DataSet with one table per result set of the SQL text. Uses the caller's
        /// connection, which is opened if needed and not closed here.
        /// </summary>
        public static DataSet GetDataSet(ref SQLiteConnection cnn, string sql)
        {
            try
            {
                if (cnn.State != ConnectionState.Open) cnn.Open();
                SQLiteDataAdapter dataAdapter = new SQLiteDataAdapter(sql, cnn);
                DataSet dataSet = new DataSet();
                dataAdapter.Fill(dataSet);
                dataAdapter.Dispose();
                return dataSet;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Joins the folder, a table string, the name and a second table string into one file path
        /// and has SQLite create the file there. Returns true whenever that call does not throw.
        /// </summary>
        public static bool fnCreateDB(string dbPath, string dbName)
        {
            try
            {
                SQLiteConnection.CreateFile(dbPath + Strings.StringTable.GetString18() + dbName + Strings.StringTable.GetString19());
                return true;
            }
            catch (Exception ex)
            { throw ex; }
        }

       
        /// <summary>
        /// Each call returns a new, unopened connection on ConnectionString. The caller opens and
        /// closes it.
        /// </summary>
        public static SQLiteConnection GetConnection()
        {
            try
            {
                return new SQLiteConnection(ConnectionString);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// These three initializers depend on one another in textual order. If ConnectionString
        /// came first, the path would still be null and would drop out of the concatenation.
        /// ConnectionString ends with a different table entry than the instance constructor uses.
        /// </summary>
        public static string SPEQTAGSTDatabasePath = Application.StartupPath + Strings.StringTable.GetString10();
        public static string ConnectionString = Strings.StringTable.GetString15() + DataAccessSQLite.SPEQTAGSTDatabasePath + Strings.StringTable.GetString27();
        /// <summary>
        /// InsertDataGetID, AlterTable and UpdateDataGetID each replace this field with a new
        /// connection from GetConnection before using it. Each closes it in finally.
        /// </summary>
        public static SQLiteConnection cnSqLite = new SQLiteConnection(DataAccessSQLite.ConnectionString);
        /// <summary>
        /// Starts at 0. Holds the last scalar stored by a successful InsertDataGetID or
        /// UpdateDataGetID.
        /// </summary>
        public static int LastInsertId = 0;
        /// <summary>
        /// Taken around writes to the log file that the branch update threads share.
        /// </summary>
        public static readonly object LogFileLock = new object();

        /// <summary>
        /// Runs every command in list order on its own connection, reusing one command object.
        /// Entries equal to the GetString3 value are skipped. A failing statement is logged with
        /// its SQL text and the loop goes on. Statements that already ran stay applied, since no
        /// transaction is started here. An exception from Open escapes before the loop starts.
        /// </summary>
        public static void RunBulkQuery_old(List<string> commands, string connectionString)
        {                  
            SQLiteConnection conn = new SQLiteConnection(connectionString);
            conn.Open();
            string[] arrQuery = commands.ToArray();
            using (SQLiteCommand command = new SQLiteCommand(conn))
            {
                foreach (string query in arrQuery)
                {
                    try
                    {
                        if (query != Strings.StringTable.GetString3())
                        {
                            command.CommandText = query;
                            command.CommandType = CommandType.Text;
                            command.ExecuteNonQuery();
                        }
                    }
                    catch (Exception ex)
                    {
                        string messageString = String.Format(Strings.StringTable.GetString4(), ex.Message + Strings.StringTable.GetString20() + query, System.Environment.NewLine, ex.StackTrace, System.Environment.NewLine, DateTime.Now, System.Environment.NewLine);
                        StreamWriter SendErrorToText = new StreamWriter(Strings.StringTable.GetString17(), true);
                        SendErrorToText.Write(messageString);
                        SendErrorToText.Close();
                    }
                }

            }
            conn.Close();
        }

        /// <summary>
        /// Follows the same flow as RunBulkQuery_old, except that no entry is skipped. Log writes
        /// happen under LogFileLock, so concurrent callers append whole messages one at a time.
        /// </summary>
        public static void RunBulkQuery(List<string> commands, string connectionString)
        {
            SQLiteConnection conn = new SQLiteConnection(connectionString);
            if (conn.State != ConnectionState.Open)
            {
                conn.Open();
            }
            // ToArray copies the list, so the loop walks a snapshot of the commands.
            string[] arrQuery = commands.ToArray();
            using (SQLiteCommand command = new SQLiteCommand(conn))
            {
                foreach (string query in arrQuery)
                {
                    try
                    {
                        command.CommandText = query;
                        command.CommandType = CommandType.Text;
                        command.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        // The failing SQL text follows the error message, joined by a table
                        // string, so the log shows which statement broke. The message is built
                        // outside the lock, and only the file write is inside it.
                        string messageString = String.Format(Strings.StringTable.GetString4(), ex.Message + Strings.StringTable.GetString22() + query, System.Environment.NewLine, ex.StackTrace, System.Environment.NewLine, DateTime.Now, System.Environment.NewLine);
                        lock (LogFileLock)
                        {
                            StreamWriter SendErrorToText = new StreamWriter(Strings.StringTable.GetString17(), true);
                            SendErrorToText.Write(messageString);
                            SendErrorToText.Close();
                        }
                    }
                }  
            }
            conn.Close();
        }

        /// <summary>
        /// Runs the write query on a fresh connection stored in cnSqLite. When rows changed, runs
        /// query1 on the same open connection, so it sees whatever per-connection state the write
        /// left. Example: a write reporting 1 row followed by a query1 that returns 42 stores 42 in
        /// LastInsertId and returns 42. Any exception is logged and gives 0.
        /// </summary>
        public static int InsertDataGetID(string query, string query1)
        {
            try
            {
                cnSqLite = GetConnection();
                if (cnSqLite.State != ConnectionState.Open)
                    cnSqLite.Open();

                SQLiteCommand cmd = new SQLiteCommand(query, cnSqLite);
                int returnValue = cmd.ExecuteNonQuery();
                // When the write touches no rows, the follow-up query is skipped and zero is
                // returned.
                if (returnValue > 0)
                {
                    cmd = new SQLiteCommand(query1, cnSqLite);
                    // A null scalar converts to 0. A non-numeric or out-of-range value throws,
                    // which leads to the catch and a return of 0.
                    LastInsertId = Convert.ToInt32(cmd.ExecuteScalar());
                    return LastInsertId;
                }
                // LastInsertId is static and shared by InsertDataGetID and UpdateDataGetID, so it
                // is not returned for a write that touched no row.
                return 0;
            }
            catch (Exception ex)
            {
                string messageString = String.Format(Strings.StringTable.GetString4(), ex.Message, System.Environment.NewLine, ex.StackTrace, System.Environment.NewLine, DateTime.Now, System.Environment.NewLine);
                StreamWriter SendErrorToText = new StreamWriter(Strings.StringTable.GetString17(), true);
                SendErrorToText.Write(messageString);
                SendErrorToText.Close();
                return 0;
            }
            finally
            {
                cnSqLite.Close();
            }
        }
        /// <summary>
        /// Runs one statement on a fresh connection stored in cnSqLite and ignores the row count.
        /// Failures are only logged, so the caller cannot tell whether the change was applied.
        /// </summary>
        public static void AlterTable(string query)
        {
            try
            {
                cnSqLite = GetConnection();
                if (cnSqLite.State != ConnectionState.Open)
                    cnSqLite.Open();
                SQLiteCommand cmd = new SQLiteCommand(query, cnSqLite);
                cmd.CommandType = CommandType.Text;
                cmd.ExecuteNonQuery();
                cnSqLite.Close();
            }
            catch (Exception ex)
            {
                string messageString = String.Format(Strings.StringTable.GetString4(), ex.Message, System.Environment.NewLine, ex.StackTrace, System.Environment.NewLine, DateTime.Now, System.Environment.NewLine);
                StreamWriter SendErrorToText = new StreamWriter(Strings.StringTable.GetString17(), true);
                SendErrorToText.Write(messageString);
                SendErrorToText.Close();
            }
            finally
            {
                cnSqLite.Close();
            }
        }

        /// <summary>
        /// Follows the same steps and result rules as InsertDataGetID. query1 runs only when the
        /// write changed a row, its scalar is stored in LastInsertId and returned, and no change or
        /// an error gives 0.
        /// </summary>
        public static int UpdateDataGetID(string query, string query1)
        {
            try
            {
                cnSqLite = GetConnection();
                if (cnSqLite.State != ConnectionState.Open)
                    cnSqLite.Open();

                SQLiteCommand cmd = new SQLiteCommand(query, cnSqLite);
                int returnValue = cmd.ExecuteNonQuery();
                if (returnValue > 0)
                {
                    cmd = new SQLiteCommand(query1, cnSqLite);
                    LastInsertId = Convert.ToInt32(cmd.ExecuteScalar());
                    return LastInsertId;
                }
                return 0;
            }
            catch (Exception ex)
            {
                string messageString = String.Format(Strings.StringTable.GetString4(), ex.Message, System.Environment.NewLine, ex.StackTrace, System.Environment.NewLine, DateTime.Now, System.Environment.NewLine);
                StreamWriter SendErrorToText = new StreamWriter(Strings.StringTable.GetString17(), true);
                SendErrorToText.Write(messageString);
                SendErrorToText.Close();
                return 0;
            }
            finally
            {
                cnSqLite.Close();
            }
        }
        /// <summary>
        /// The local cnSqLite shadows the static field, so the shared connection is untouched.
        /// Returns the query's rows, or the table as it stands after a logged failure.
        /// </summary>
        public static DataTable GetDataTable(string query)
        {
            var dataTable = new DataTable();
            SQLiteConnection cnSqLite = DataAccessSQLite.GetConnection();
            try
            {
                if (cnSqLite.State != ConnectionState.Open)
                    cnSqLite.Open();
                SQLiteCommand command = new SQLiteCommand(cnSqLite);
                command.CommandText = query;
                SQLiteDataReader reader = command.ExecuteReader();
                dataTable.Load(reader);
                reader.Close();
                cnSqLite.Close();
                return dataTable;
            }
            catch (Exception ex)
            {
                string messageString = String.Format(Strings.StringTable.GetString4(), ex.Message, System.Environment.NewLine, ex.StackTrace, System.Environment.NewLine, DateTime.Now, System.Environment.NewLine);
                StreamWriter SendErrorToText = new StreamWriter(Strings.StringTable.GetString17(), true);
                SendErrorToText.Write(messageString);
                SendErrorToText.Close();
                return dataTable;
            }
            finally
            {
                cnSqLite.Close();
            }
        }

        /// <summary>
        /// Loads the whole result but returns only the first column of the first row as text.
        /// Example: rows (7, a) and (9, b) give "7". A database NULL in that cell gives
        /// String.Empty, because DBNull.ToString returns that. No rows or an error gives the
        /// GetString3 value.
        /// </summary>
        public static string FindQueryResultInSingleValue(string sql)
        {
            var cnSqLite = DataAccessSQLite.GetConnection();
            try
            {
                DataTable dataTable = new DataTable();
                cnSqLite.Open();
                var command = new SQLiteCommand(cnSqLite);
                command.CommandText = sql;
                SQLiteDataReader reader = command.ExecuteReader();
                dataTable.Load(reader);
                reader.Close();
                cnSqLite.Close();
                if (dataTable.Rows.Count > 0)
                {
                    return dataTable.Rows[0][0].ToString();
                }
                else
                {
                    return Strings.StringTable.GetString3();
                }
            }
            catch (Exception ex)
            {
                string messageString = String.Format(Strings.StringTable.GetString4(), ex.Message, System.Environment.NewLine, ex.StackTrace, System.Environment.NewLine, DateTime.Now, System.Environment.NewLine);
                StreamWriter SendErrorToText = new StreamWriter(Strings.StringTable.GetString17(), true);
                SendErrorToText.Write(messageString);
                SendErrorToText.Close();
                return Strings.StringTable.GetString3();
            }
            finally
            {
                cnSqLite.Close();
            }
        }
        /// <summary>
        /// Builds the query from two table strings around the name. Each single quote in the name
        /// is doubled, which is how SQL writes a quote inside a quoted literal. Returns true when
        /// at least one row comes back. A logged error also returns false, the same as not found.
        /// </summary>
        public static bool isFieldExist(string fieldName)
        {
            var cnSqLite = DataAccessSQLite.GetConnection();
            try
            {
                var dataTable = new System.Data.DataTable();
                cnSqLite.Open();
                var command = new SQLiteCommand(cnSqLite);
                command.CommandText = Strings.StringTable.GetString23() + fieldName.Replace("'", "''") + Strings.StringTable.GetString24();
                SQLiteDataReader reader = command.ExecuteReader();
                dataTable.Load(reader);
                reader.Close();
                cnSqLite.Close();
                if (dataTable.Rows.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                string messageString = String.Format(Strings.StringTable.GetString4(), ex.Message, System.Environment.NewLine, ex.StackTrace, System.Environment.NewLine, DateTime.Now, System.Environment.NewLine);
                StreamWriter SendErrorToText = new StreamWriter(Strings.StringTable.GetString17(), true);
                SendErrorToText.Write(messageString);
                SendErrorToText.Close();
                return false;
            }
            finally
            {
                cnSqLite.Close();
            }
        }

        /// <summary>
        /// Quotes the name the same way as isFieldExist and returns the first cell of the first
        /// row. Returns the GetString3 value when nothing matches or the query fails.
        /// </summary>
        public static string fnGetAppSettings_Vaue(string sqlPropertyName)
        {
            var cnSqLite = DataAccessSQLite.GetConnection();
            try
            {
                var dataTable = new System.Data.DataTable();
                cnSqLite.Open();
                var command = new SQLiteCommand(cnSqLite);
                // The query ends with GetString26. FindAppSettings starts its query with the same
                // table string but ends it with GetString24.
                command.CommandText = Strings.StringTable.GetString25() + sqlPropertyName.Replace("'", "''") + Strings.StringTable.GetString26();
                SQLiteDataReader reader = command.ExecuteReader();
                dataTable.Load(reader);
                reader.Close();
                cnSqLite.Close();
                if (dataTable.Rows.Count > 0)
                {
                    return dataTable.Rows[0][0].ToString();
                }
                else
                {
                    return Strings.StringTable.GetString3();
                }
            }
            catch (Exception ex)
            {
                string messageString = String.Format(Strings.StringTable.GetString4(), ex.Message, System.Environment.NewLine, ex.StackTrace, System.Environment.NewLine, DateTime.Now, System.Environment.NewLine);
                StreamWriter SendErrorToText = new StreamWriter(Strings.StringTable.GetString17(), true);
                SendErrorToText.Write(messageString);
                SendErrorToText.Close();
                return Strings.StringTable.GetString3();
            }
            finally
            {
                cnSqLite.Close();
            }
        }

        /// <summary>
        /// Follows the same flow and return rules as fnGetAppSettings_Vaue. Only the closing table
        /// string of the query differs; it is the one isFieldExist also uses.
        /// </summary>
        public static string FindAppSettings(string strPropName)
        {
            var cnSqLite = DataAccessSQLite.GetConnection();
            try
            {
                var dataTable = new System.Data.DataTable();
                cnSqLite.Open();
                var command = new SQLiteCommand(cnSqLite);
                command.CommandText = Strings.StringTable.GetString25() + strPropName.Replace("'", "''") + Strings.StringTable.GetString24();
                SQLiteDataReader reader = command.ExecuteReader();
                dataTable.Load(reader);
                reader.Close();
                cnSqLite.Close();
                if (dataTable.Rows.Count > 0)
                {
                    return dataTable.Rows[0][0].ToString();
                }
                else
                {
                    return Strings.StringTable.GetString3();
                }
            }
            catch (Exception ex)
            {
                string messageString = String.Format(Strings.StringTable.GetString4(), ex.Message, System.Environment.NewLine, ex.StackTrace, System.Environment.NewLine, DateTime.Now, System.Environment.NewLine);
                StreamWriter SendErrorToText = new StreamWriter(Strings.StringTable.GetString17(), true);
                SendErrorToText.Write(messageString);
                SendErrorToText.Close();
                return Strings.StringTable.GetString3();
            }
            finally
            {
                cnSqLite.Close();
            }
        }

        /// <summary>
        /// Unlike the other static readers, this method logs a failure and then rethrows it, so
        /// callers must handle the exception. The finally block disposes the adapter and the
        /// connection on both paths.
        /// </summary>
        public static DataSet GetDataSet(string sql)
        {
            var cnSqLite = DataAccessSQLite.GetConnection();
            var dataAdapter = new SQLiteDataAdapter(sql, cnSqLite);
            try
            {
                cnSqLite.Open();
                var dataSet = new DataSet();
                dataAdapter.Fill(dataSet);
                dataAdapter.Dispose();
                cnSqLite.Close();
                cnSqLite.Dispose();
                return dataSet;
            }
            catch (Exception ex)
            {
                string messageString = String.Format(Strings.StringTable.GetString4(), ex.Message, System.Environment.NewLine, ex.StackTrace, System.Environment.NewLine, DateTime.Now, System.Environment.NewLine);
                StreamWriter SendErrorToText = new StreamWriter(Strings.StringTable.GetString17(), true);
                SendErrorToText.Write(messageString);
                SendErrorToText.Close();
                throw ex;
            }
            finally
            {
                dataAdapter.Dispose();
                cnSqLite.Dispose();
            }
        }

    }
}
