/*
 * Runs SQLiteHelper's table, insert, update, query and delete helpers against an in-memory SQLite
 * database that lives only while the connection is open. Rows are created, changed through a
 * command the caller makes, read back as a DataSet and removed. Values containing quotes check
 * that the helpers keep such text intact.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using SelreFen.Data.SQLite;
using Xunit;

namespace VALDENOR.Tests {
    public class SQLiteHelperTests {
        [Fact]
        public void RowsInsertedUpdatedAndDeletedThroughTheHelper() {
            using (SQLiteConnection connection = new SQLiteConnection("Data Source=:memory:")) {
                connection.Open();
                SQLiteHelper.CreateTable(connection, "groupTable", new[] { "id CHAR(36) PRIMARY KEY NOT NULL", "name VARCHAR", "level INT(1)" });
                // "O'Brien" holds a single quote, and reading it back unchanged shows Insert
                // handles it.
                SQLiteHelper.Insert(connection, "groupTable", new Dictionary<string, object> { { "id", "a" }, { "name", "O'Brien" }, { "level", 1 } });
                SQLiteHelper.Insert(connection, "groupTable", new Dictionary<string, object> { { "id", "b" }, { "name", "x" }, { "level", 2 } });
                // Update takes a caller-owned SQLiteCommand rather than the connection, and sets
                // level to 3 on the row whose id is "a".
                using (SQLiteCommand cmd = new SQLiteCommand(connection))
                    SQLiteHelper.Update(cmd, "groupTable", new Dictionary<string, object> { { "level", 3 } }, "id", "a");

                DataSet ds = SQLiteHelper.ExecuteDataSet(connection, "SELECT name, level FROM groupTable WHERE id = 'a'", null);
                Assert.Equal("O'Brien", ds.Tables[0].Rows[0]["name"]);
                // SQLite gives integers back as Int64, so the value is converted before it is
                // compared with 3L.
                Assert.Equal(3L, Convert.ToInt64(ds.Tables[0].Rows[0]["level"]));

                // Delete returns the number of rows it removed, here one for id "a".
                Assert.Equal(1, SQLiteHelper.Delete(connection, "groupTable", "id", new[] { "a" }));
                // GetDeleteCommandText only builds the SQL text. "it's" matches no row but must
                // not break the statement, and "b" is removed, so the count ends at zero.
                SQLiteHelper.Execute(connection, SQLiteHelper.GetDeleteCommandText("groupTable", "id", new[] { "b", "it's" }));
                Assert.Equal(0L, Convert.ToInt64(SQLiteHelper.ExecuteScalar(connection, "SELECT count(*) FROM groupTable")));
            }
        }
    }
}
