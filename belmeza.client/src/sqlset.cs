/*
 * Groups a SQL Server connection and an OLE DB connection with an index, flags and command text
 * into one mutable holder.
 */
using System.Data.SqlClient;
using System.Data.OleDb;


namespace belmeza.client
{
    public class sqlset
    {
        public SqlConnection ServerConnection = new SqlConnection();
        public OleDbConnection OleConnection = new OleDbConnection();

        public int ConnectionIndex = 0;
        public bool isSql = true;
        public bool isRun = true;//是否启动 重启机制
        public string CommandText = "";

    }
}
