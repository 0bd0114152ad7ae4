using System;
using System.Configuration;
using System.Data;
using System.Data.Odbc;
using System.IO;

namespace tellera.utilities.Functions
{
    public class dbconn
    {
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
                return objvalue == null ? lsdefault : objvalue.ToString();
            }
        }

        public int ExecuteNonQuerySQL(string msSQL)
        {
            using (OdbcConnection objODBCconnection = GetConnection())
            {
                return new OdbcCommand(msSQL, objODBCconnection).ExecuteNonQuery();
            }
        }

        public void LogForAudit(string strline, string module)
        {
            string lspath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["AuditLogPath"]);
            Directory.CreateDirectory(lspath);
            File.AppendAllText(Path.Combine(lspath, module + "_" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt"), strline + Environment.NewLine);
        }
    }
}
