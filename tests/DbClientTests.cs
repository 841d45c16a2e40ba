/*
 * Runs DbClient's static calls against a live server: each test opens work with beginTran, runs
 * update or select, and ends it with commit or rollback. The tests check that committed rows
 * survive and that rolled-back changes are gone.
 */
using System.Data;
using System.Data.SqlClient;
using Xunit;


namespace 주문현황_엑셀
{
    /// <summary>
    /// DbClient against the server at DB_IP, one test at a time.
    /// </summary>
    public class DbClientTests
    {
        [Fact]
        public void UpdateIsKeptByCommitAndReadBySelect()
        {
            int nCnt;
            DataSet ds;
            DbClient.beginTran();
            DbClient.update("DROP TABLE IF EXISTS kept", out nCnt);
            DbClient.update("CREATE TABLE kept (id INT, item NVARCHAR(20))", out nCnt);
            DbClient.update("INSERT INTO kept VALUES (1, 'pen'), (2, 'ink')", out nCnt);
            // One INSERT adds two rows, so the affected count is 2.
            Assert.Equal(2, nCnt);
            DbClient.commit();
            // A rollback right after commit must not undo the committed rows.
            DbClient.rollback();
            DbClient.beginTran();
            DbClient.select("SELECT item FROM kept ORDER BY id", out ds);
            DbClient.rollback();
            // ORDER BY id makes Rows[1] the id 2 row.
            Assert.Equal("ink", ds.Tables[0].Rows[1]["item"]);
        }

        [Fact]
        public void RollbackDropsUpdateAndClosesAfterFailedQuery()
        {
            int nCnt;
            // With no transaction open, both calls are expected not to throw.
            DbClient.rollback();
            DbClient.commit();
            DbClient.beginTran();
            DbClient.update("CREATE TABLE dropped (id INT)", out nCnt);
            DbClient.rollback();
            DbClient.beginTran();
            // The table existed only inside the rolled-back transaction, so this select fails.
            Assert.Throws<SqlException>(() => DbClient.select("SELECT id FROM dropped", out DataSet ds));
            DbClient.rollback();
            Assert.Null(DbClient.sqlConnection);
        }
    }
}
