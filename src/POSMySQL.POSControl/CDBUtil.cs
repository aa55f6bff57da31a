using System.Configuration;
using System.Data;
using MySql.Data.MySqlClient;

namespace POSMySQL.POSControl
{
    /// <summary>
    /// The database helper of the back office: one open connection a page, lists and statements on it.
    /// </summary>
    public class CDBUtil
    {
        /// <summary>
        /// Opens a new connection from the "pos" connection string on each call; the caller owns it
        /// and must close it.
        /// </summary>
        public MySqlConnection EstablishConnection()
        {
            MySqlConnection conn = new MySqlConnection(ConfigurationManager.ConnectionStrings["pos"].ConnectionString);
            conn.Open();
            return conn;
        }

        public DataTable List(string sql, MySqlConnection conn)
        {
            DataTable dt = new DataTable();
            new MySqlDataAdapter(sql, conn).Fill(dt);
            return dt;
        }

        public int sqlExecute(string sql, MySqlConnection conn)
        {
            // Returns the number of affected rows.
            return new MySqlCommand(sql, conn).ExecuteNonQuery();
        }
    }
}
