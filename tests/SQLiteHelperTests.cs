/*
 * Makes one round trip over SQLiteHelper's shared connection, in a scratch table that it creates
 * and then drops.
 */
using System.Data;
using System.Data.SQLite;
using System.IO;
using U3KpDataSync;
using Xunit;

namespace Tests
{
    public class SQLiteHelperTests
    {
        [Fact]
        public void StatementsAndQueriesOverTheSharedConnection()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Fixture.InstallPath));
            // Points the shared connection at the database that the export tests install.
            SQLiteHelper.ConnValue(KpSetup.Program.ConnectionString(Fixture.InstallPath));
            SQLiteHelper.ExecuteCommand("DROP TABLE IF EXISTS helper_test");
            SQLiteHelper.ExecuteCommand("CREATE TABLE helper_test (id INTEGER, name TEXT)");

            // The apostrophe is bound as a parameter value, so it is stored as is, with no SQL
            // escaping.
            Assert.Equal(1, SQLiteHelper.ExecuteCommand("INSERT INTO helper_test VALUES (@id, @name)",
                new SQLiteParameter("@id", 7), new SQLiteParameter("@name", "税控'盘")));
            Assert.Equal(7, SQLiteHelper.GetScalar("SELECT id FROM helper_test"));
            // IsEmpty gives 1 when the query returns a row and 0 when it returns none.
            Assert.Equal(1, SQLiteHelper.IsEmpty("SELECT * FROM helper_test"));
            Assert.Equal(0, SQLiteHelper.IsEmpty("SELECT * FROM helper_test WHERE id = 8"));
            using (SQLiteDataReader reader = SQLiteHelper.GetReader("SELECT name FROM helper_test"))
            {
                Assert.True(reader.Read());
                Assert.Equal("税控'盘", reader.GetString(0));
            }
            DataTable table = SQLiteHelper.GetDataSet("SELECT name FROM helper_test");
            Assert.Equal("税控'盘", table.Rows[0]["name"]);
            SQLiteHelper.ExecuteCommand("DROP TABLE helper_test");
        }
    }
}
