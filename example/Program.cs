/*
 * Runs every statement between the DbClient.beginTran and DbClient.commit calls, reading rows back
 * into a DataSet before the table is dropped.
 */
using System;
using System.Data;


namespace 주문현황_엑셀
{
    /// <summary>
    /// Example caller: makes an orders table, prints it and drops it before commit.
    /// </summary>
    class Program
    {
        static void Main()
        {
            int nCnt;
            DataSet ds;
            DbClient.beginTran();
            DbClient.update("CREATE TABLE orders (id INT, item NVARCHAR(20))", out nCnt);
            DbClient.update("INSERT INTO orders VALUES (1, 'pen'), (2, 'ink')", out nCnt);
            // The loop reads only the first table of the DataSet, in id order, so it prints "1
            // pen" and then "2 ink".
            DbClient.select("SELECT id, item FROM orders ORDER BY id", out ds);
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                Console.WriteLine(row["id"] + " " + row["item"]);
            }
            // The drop comes after the loop, so all rows are printed first.
            DbClient.update("DROP TABLE orders", out nCnt);
            DbClient.commit();
        }
    }
}
