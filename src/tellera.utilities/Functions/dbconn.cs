/*
 * Runs every database call over an ODBC connection opened from the "conn" connection string, and
 * appends audit lines to daily text files. GetConnection returns a connection that is already
 * open. GetDataTable, GetExecuteScalar and ExecuteNonQuerySQL each open one, use it and dispose it
 * within the call. GetDataReader instead hands its connection over to the reader it returns. No
 * state is kept between calls.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Odbc;
using System.IO;

namespace tellera.utilities.Functions
{
    public class dbconn
    {
        /// <summary>
        /// The caller owns the returned connection and must dispose it; because it is already open,
        /// commands can run on it at once.
        /// </summary>
        private OdbcConnection GetConnection()
        {
            OdbcConnection objODBCconnection = new OdbcConnection(ConfigurationManager.ConnectionStrings["conn"].ConnectionString);
            objODBCconnection.Open();
            return objODBCconnection;
        }

        public DataTable GetDataTable(string msSQL)
        {
            DataTable dt_datatable = new DataTable();
            using (OdbcConnection objODBCconnection = GetConnection())
            {
                // Fill copies every row into the table, so the table stays usable after the using
                // block has closed the connection.
                new OdbcDataAdapter(msSQL, objODBCconnection).Fill(dt_datatable);
            }
            return dt_datatable;
        }

        // The reader stands on its first row; closing it closes its connection.
        public OdbcDataReader GetDataReader(string msSQL)
        {
            OdbcCommand objODBCcommand = new OdbcCommand(msSQL, GetConnection());
            OdbcDataReader objODBCDatareader = objODBCcommand.ExecuteReader(CommandBehavior.CloseConnection);
            objODBCDatareader.Read();
            return objODBCDatareader;
        }

        public string GetExecuteScalar(string msSQL, string lsdefault = null)
        {
            using (OdbcConnection objODBCconnection = GetConnection())
            {
                object objvalue = new OdbcCommand(msSQL, objODBCconnection).ExecuteScalar();
                // ExecuteScalar reads the first column of the first row and gives null only when
                // there is no row, which is the one case where lsdefault is returned.
                return objvalue == null ? lsdefault : objvalue.ToString();
            }
        }

        // Each ? in msSQL takes the next of lsvalues, in order. A null value throws, so that a missing field fails the statement.
        public int ExecuteNonQuerySQL(string msSQL, params string[] lsvalues)
        {
            using (OdbcConnection objODBCconnection = GetConnection())
            {
                OdbcCommand objODBCcommand = new OdbcCommand(msSQL, objODBCconnection);
                foreach (string lsvalue in lsvalues)
                {
                    objODBCcommand.Parameters.AddWithValue("?", lsvalue ?? throw new ArgumentNullException(nameof(lsvalues)));
                }
                return objODBCcommand.ExecuteNonQuery();
            }
        }

        public void LogForAudit(string strline, string module)
        {
            // If AuditLogPath is absolute, Path.Combine returns it unchanged; a relative path
            // lands under the application folder. CreateDirectory does nothing when the folder
            // already exists.
            string lspath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["AuditLogPath"]);
            Directory.CreateDirectory(lspath);
            // Writes one file per module per local day, named as the module, an underscore and the
            // date as year-month-day, and each call appends exactly one line.
            File.AppendAllText(Path.Combine(lspath, module + "_" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt"), strline + Environment.NewLine);
        }
    }
}
