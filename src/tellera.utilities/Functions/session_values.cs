/*
 * Looks a bearer token up in the token table and returns the buyer and anchor supplier gids stored
 * for it; the buyer and supplier variants run the same lookup.
 */
using System.Data.Odbc;
using tellera.utilities.Models;

namespace tellera.utilities.Functions
{
    public class session_values
    {
        dbconn objdbconn = new dbconn();

        public logintoken gettokenvalueactualbuyer(string token)
        {
            return gettokenvalue(token);
        }

        public logintoken gettokenvaluesupplier(string token)
        {
            return gettokenvalue(token);
        }

        // token: the Authorization header's value, "Bearer <token>", or the token alone
        public logintoken gettokenvalue(string token)
        {
            logintoken values = new logintoken();
            string msSQL = "select buyer_gid,anchorsupplier_gid from adm_mst_ttoken where token='" +
                           token.Substring(token.IndexOf(' ') + 1).Replace("\\", "\\\\").Replace("'", "''") + "'";
            OdbcDataReader objODBCDatareader = objdbconn.GetDataReader(msSQL);
            if (objODBCDatareader.HasRows == true)
            {
                values.buyer_gid = objODBCDatareader["buyer_gid"].ToString();
                values.anchorsupplier_gid = objODBCDatareader["anchorsupplier_gid"].ToString();
            }
            objODBCDatareader.Close();
            return values;
        }
    }
}
