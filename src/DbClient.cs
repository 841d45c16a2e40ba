/*
 * Keeps one shared SQL Server connection and transaction in static fields so that several queries
 * and statements run inside a single transaction. beginTran opens the connection on first use and
 * starts the transaction. select and update attach each command to those fields and do not connect
 * on their own, so beginTran must come first. commit or rollback ends the work and clears both
 * fields, so the next beginTran reconnects.
 */
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;


namespace 주문현황_엑셀
{
    class DbClient
    {
        /// <summary>
        /// The DB_IP environment variable, when set, takes the place of the built-in server
        /// address.
        /// </summary>
        private static string strDBIP = System.Environment.GetEnvironmentVariable("DB_IP") ?? "10.10.10.55";
        private static string strDBID = "sa";
        private static string strDBPW = "<DB_PASSWORD>";
        private static string strDBName = "ORDERDB";

        public static SqlConnection sqlConnection;

        public static SqlTransaction transaction = null;

        private static void connSql()
        {
            // Returns early when a connection is already open, so repeated calls reuse it.
            if (sqlConnection != null) return;
            sqlConnection = new SqlConnection("server=" + strDBIP + "; uid=" + strDBID + "; pwd=" + strDBPW + "; database=" + strDBName + "; Connection Timeout=600");
            sqlConnection.Open();
        }

        public static void beginTran()
        {
            if (sqlConnection == null)
            {
                connSql();
            }
            transaction = sqlConnection.BeginTransaction("SampleTransaction");
        }

        public static void select(string strQuery, out DataSet ds)
        {
            ds = null;
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = sqlConnection;
            cmd.Transaction = transaction;
            cmd.CommandText = strQuery;
            // Allows 1200 seconds per command, separate from the 600-second connection timeout.
            cmd.CommandTimeout = 1200;
            SqlDataAdapter adt = new SqlDataAdapter(cmd);
            ds = new DataSet();
            adt.Fill(ds);
            cmd.Dispose();

        }

        public static void update(string strQuery, out int nCnt)
        {
            nCnt = 0;
            SqlCommand cmSql = new SqlCommand();

            cmSql.Connection = sqlConnection;
            cmSql.Transaction = transaction;
            cmSql.CommandText = strQuery;
            cmSql.CommandTimeout = 1200;
            // Returns the number of rows affected.
            nCnt = cmSql.ExecuteNonQuery();
            cmSql.Dispose();
        }

        public static void commit()
        {
            if (sqlConnection == null) return;
            transaction.Commit();
            transaction = null;
            sqlConnection.Close();
            sqlConnection = null;

        }

        public static void rollback()
        {
            // Checks each field on its own, so this can run after a failure at any stage.
            if (transaction != null)
            {
                transaction.Rollback();
                transaction = null;
            }
            if (sqlConnection != null)
            {
                sqlConnection.Close();
                sqlConnection = null;
            }
        }


    }


}
