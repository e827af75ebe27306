/*
 * Tests DataAccessSQLite against throwaway SQLite files, each made by NewDatabase in its own fresh
 * temp folder so no test sees another's tables. The helpers that take a caller's connection by
 * ref, RunBulkQuery with its own connection string, and the ID and single-value helpers that read
 * the static ConnectionString are covered in turn. Running tests one at a time also keeps that
 * static string from being changed under a running test.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Strings;
using Xunit;

// The tests write to the program's one log file, which only one writer at a time may hold open.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SolroNor.Tests
{
    public class DataAccessSQLiteTests
    {
        static string NewDatabase()
        {
            // Each call yields a new folder, so every connection string names a database no other
            // test touches.
            return "Data Source=" + Path.Combine(TempFolder.Create(), "company.db");
        }

        [Fact]
        public void StatementsRunOnTheCallersConnection()
        {
            SQLiteConnection connection = new SQLiteConnection(NewDatabase());
            DataAccessSQLite.ExecuteNonQuery(ref connection, "CREATE TABLE settings (name TEXT, value TEXT)");
            // The one multi-row INSERT changes two rows, so ExecuteNonQuery reports 2.
            Assert.Equal(2, DataAccessSQLite.ExecuteNonQuery(ref connection, "INSERT INTO settings VALUES ('branch', 'north'), ('version', '3')"));

            Assert.Equal("north", DataAccessSQLite.ExecuteScalar(ref connection, "SELECT value FROM settings WHERE name = 'branch'"));
            // A query that matches no row gives the value StringTable.GetString3 returns, not
            // null.
            Assert.Equal(StringTable.GetString3(), DataAccessSQLite.ExecuteScalar(ref connection, "SELECT value FROM settings WHERE name = 'none'"));
            Assert.Equal(2, DataAccessSQLite.GetDataSet(ref connection, "SELECT * FROM settings").Tables[0].Rows.Count);
            connection.Close();
        }

        [Fact]
        public void RunBulkQueryGoesOnPastAFailingStatement()
        {
            string connectionString = NewDatabase();
            // The third statement names a table that does not exist and fails between two good
            // inserts.
            DataAccessSQLite.RunBulkQuery(new List<string>
            {
                "CREATE TABLE branch (id INTEGER)",
                "INSERT INTO branch VALUES (1)",
                "INSERT INTO missing VALUES (2)",
                "INSERT INTO branch VALUES (3)"
            }, connectionString);

            SQLiteConnection connection = new SQLiteConnection(connectionString);
            // A sum of 4 means rows 1 and 3 both went in, so the failure did not stop the
            // statements after it; the sum comes back as text.
            Assert.Equal("4", DataAccessSQLite.ExecuteScalar(ref connection, "SELECT SUM(id) FROM branch"));
            connection.Close();
        }

        [Fact]
        public void BranchThreadsLogTheirFailingStatementsSideBySide()
        {
            // Two thousand statements that all fail give every branch plenty of failures to log at
            // the same time.
            var failing = Enumerable.Repeat("INSERT INTO missing VALUES (1)", 2000).ToList();
            // Four tasks, each with its own database, run the failing batch at once and share only
            // the log.
            Task[] branches = Enumerable.Range(0, 4).Select(i => Task.Run(() => DataAccessSQLite.RunBulkQuery(failing, NewDatabase()))).ToArray();

            // WaitAll throws if any task faulted, so the test passes only when every branch
            // finishes without an exception.
            Task.WaitAll(branches);
        }

        [Fact]
        public void RecordsTheUpdateAndGivesZeroWhenNoRowChanges()
        {
            // InsertDataGetID, UpdateDataGetID, AlterTable and FindQueryResultInSingleValue take
            // no connection and use this static string.
            DataAccessSQLite.ConnectionString = NewDatabase();
            DataAccessSQLite.AlterTable("CREATE TABLE updates (id INTEGER PRIMARY KEY, version TEXT)");

            // The first row of a fresh table gets rowid 1.
            Assert.Equal(1, DataAccessSQLite.InsertDataGetID("INSERT INTO updates (version) VALUES ('3.1')", "SELECT last_insert_rowid()"));
            // No row has id 7, so nothing changes and the result is 0.
            Assert.Equal(0, DataAccessSQLite.UpdateDataGetID("UPDATE updates SET version = '3.2' WHERE id = 7", "SELECT last_insert_rowid()"));
            Assert.Equal("1", DataAccessSQLite.FindQueryResultInSingleValue("SELECT COUNT(*) FROM updates WHERE version = '3.1'"));
        }
    }
}
