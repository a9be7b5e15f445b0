using System;
using System.IO;
using System.Data.SQLite;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Globalization;
using SelreFen.Data.SQLite;

namespace VALDENOR.Documenting.Helper
{
    public class TSQLiteHelper
    {
        private static readonly int database_version = 0;

        private static readonly string dataFilePath;

        /// <summary>
        /// Assigned only in the static constructor and used by every method, so all calls share one
        /// open connection.
        /// </summary>
        private static SQLiteConnection connection = null;

        public static SQLiteConnection Connection
        {
            get { return connection; }
        }

        static TSQLiteHelper()
        {
            // The SD card location is the default, and it is replaced with the task profiles
            // folder when the SD card folder does not exist.
            dataFilePath = string.Format("{0}\\TaskData.db", VALDENOR.Core.FilePath.SDCard);
            connection = null;
            if (!System.IO.Directory.Exists(VALDENOR.Core.FilePath.SDCard))
                dataFilePath = string.Format("{0}\\TaskData.db", VALDENOR.Core.FilePath.Profiles_Task);
            // SQLite opens the file by its name as given, so the separators must be the system's.
            dataFilePath = dataFilePath.Replace('\\', System.IO.Path.DirectorySeparatorChar);


            // A brand-new file has its version stamped immediately, so it is never treated as
            // outdated on a later start.
            if (!System.IO.File.Exists(dataFilePath))
            {
                string folderPath = System.IO.Path.GetDirectoryName(dataFilePath);
                if (!System.IO.Directory.Exists(folderPath))
                    System.IO.Directory.CreateDirectory(folderPath);
                SQLiteConnection.CreateFile(dataFilePath);

                connection = new SQLiteConnection();
                // FailIfMissing=false lets the provider create the file if it is absent when the
                // connection opens.
                connection.ConnectionString = "Data Source=" + dataFilePath + "; Pooling=true; FailIfMissing=false";
                connection.Open();

                SetDBUserVersion(database_version);
            }
            else
            {
                connection = new SQLiteConnection();
                connection.ConnectionString = "Data Source=" + dataFilePath + "; Pooling=true; FailIfMissing=false";
                connection.Open();

                int userVersion = GetDBUserVersion();
                // Example: the file stores 1 and database_version is 0, so all rows in those three
                // tables are lost. Any other table in the file is kept.
                if (userVersion != database_version)
                {
                    FactoryReset("resultTable");
                    FactoryReset("instrumentTable");
                    FactoryReset("groupTable");
                    SetDBUserVersion(database_version);
                }
            }
        }

        /// <summary>
        /// Doubles single quotes so the value fits inside a '...' SQL literal; for example, it's
        /// becomes it''s. A null stays null, and string formatting turns it into an empty literal
        /// ''.
        /// </summary>
        private static string EscapeValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public static void SetDBUserVersion(int user_version)
        {
            string sql = string.Format("PRAGMA user_version = {0};", user_version);
            SQLiteHelper.Execute(connection, sql);
        }

        public static int GetDBUserVersion()
        {
            string sql = "PRAGMA user_version;";
            // SQLite reports 0 for a file whose version was never set.
            return Convert.ToInt32(SQLiteHelper.ExecuteScalar(connection, sql));
        }

        public static void CreateTable(string tableName, string[] columns)
        {
            SQLiteHelper.CreateTable(connection, tableName, columns);
        }

        public static int GetCount(string tableName)
        {
            return GetCount(tableName, string.Empty, string.Empty);
        }

        /// <summary>
        /// The where clause is added only when both the column and the value are non-empty;
        /// otherwise all rows are counted. Example: GetCount("groupTable", "name", "a") runs SELECT
        /// count(*) FROM groupTable where name = 'a'.
        /// </summary>
        public static int GetCount(string tableName, string columnName, string value)
        {
            StringBuilder sql = new StringBuilder("SELECT count(*) FROM ");
            sql.Append(tableName);
            if (!string.IsNullOrEmpty(columnName) && !string.IsNullOrEmpty(value))
                sql.AppendFormat(CultureInfo.InvariantCulture, " where {0} = '{1}'", columnName, EscapeValue(value));

            return Convert.ToInt32(SQLiteHelper.ExecuteScalar(Connection, sql.ToString()));
        }

        /// <summary>
        /// Each column gets an index named idx_ plus the column name, and "if not exists" makes
        /// repeated calls harmless. All index statements run as one transaction.
        /// </summary>
        public static void CreateIndexs(string tableName, string[] columns)
        {
            List<string> cmds = new List<string>();
            foreach (string column in columns)
            {
                string command = string.Format("Create Index if not exists idx_{0} on {1}({0})", column, tableName);
                cmds.Add(command);
            }

            ExcuteCommand(cmds);
        }


        /// <summary>
        /// An empty or null value drops the filter and returns every row. Rows come in rowid order,
        /// oldest first unless isAsc is false.
        /// </summary>
        public static System.Data.DataSet Get(string tableName, string columnName, string value, bool isAsc)
        {
            StringBuilder sql = new StringBuilder("SELECT * FROM ");
            sql.Append(tableName);
            if (!string.IsNullOrEmpty(value))
                sql.AppendFormat(CultureInfo.InvariantCulture, " where {0} = '{1}'", columnName, EscapeValue(value));

            sql.Append(" order by rowid");
            if (!isAsc)
                sql.Append(" DESC");

            System.Data.DataSet ds = SQLiteHelper.ExecuteDataSet(connection, sql.ToString(), null);
            return ds;
        }

        /// <summary>
        /// Always filters and returns the newest rows first. columns is raw select-list text such
        /// as "id, name".
        /// </summary>
        public static System.Data.DataSet Get(string tableName, string columns, string conditionStr, string value)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat(CultureInfo.InvariantCulture, "SELECT {0} FROM {1} WHERE {2} = '{3}' order by rowid desc", columns, tableName, conditionStr, EscapeValue(value));
            System.Data.DataSet ds = SQLiteHelper.ExecuteDataSet(connection, sql.ToString(), null);
            return ds;
        }

        /// <summary>
        /// Same filtering as the four-argument form, in ascending rowid order.
        /// </summary>
        public static System.Data.DataSet Get(string tableName, string columnName, string value)
        {
            return Get(tableName, columnName, value, true);
        }

        /// <summary>
        /// Example: offset 20 and count 10 returns the 21st to 30th rows matching the filter,
        /// counted from the newest rowid.
        /// </summary>
        public static System.Data.DataSet GetPage(string tableName, string columns, string conditionStr, string conditionValue, int offset, int count)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat(CultureInfo.InvariantCulture, "SELECT {0} FROM {1} WHERE {2} = '{3}' order by rowid desc limit {4} offset {5}", columns, tableName, conditionStr, EscapeValue(conditionValue), count, offset);
            System.Data.DataSet ds = SQLiteHelper.ExecuteDataSet(connection, sql.ToString(), null);
            return ds;
        }

        /// <summary>
        /// Unfiltered form of paging; same newest-first order and limit/offset meaning.
        /// </summary>
        public static System.Data.DataSet GetPage(string tableName, string columns, int offset, int count)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat(CultureInfo.InvariantCulture, "SELECT {0} FROM {1} order by rowid desc limit {2} offset {3}", columns, tableName, count, offset);
            System.Data.DataSet ds = SQLiteHelper.ExecuteDataSet(connection, sql.ToString(), null);
            return ds;
        }

        public static void Add(string tableName, Dictionary<string, object> dic)
        {
            SQLiteHelper.Insert(connection, tableName, dic);
        }

        /// <summary>
        /// Runs through the caller's command, so the insert joins whatever transaction that command
        /// carries.
        /// </summary>
        public static void Add(SQLiteCommand cmd, string tableName, Dictionary<string, object> dic)
        {
            SQLiteHelper.Insert(cmd, tableName, dic);
        }

        /// <summary>
        /// Like the insert overload, this runs on the caller's command and can therefore be part of
        /// the caller's transaction.
        /// </summary>
        public static void Update(SQLiteCommand cmd, string tableName, Dictionary<string, object> dic, Dictionary<string, object> dicCond)
        {
            SQLiteHelper.Update(cmd, tableName, dic, dicCond);
        }

        public static void Update(SQLiteCommand cmd, string tableName, Dictionary<string, object> dic, string colCond, object varCond)
        {
            SQLiteHelper.Update(cmd, tableName, dic, colCond, varCond);
        }

        /// <summary>
        /// Creates a short-lived command on the shared connection and disposes it once the update
        /// returns.
        /// </summary>
        public static void Update(string tableName, Dictionary<string, object> dicData, Dictionary<string, object> dicCond)
        {
            using (SQLiteCommand cmd = new SQLiteCommand(Connection))
            {
                SQLiteHelper.Update(cmd, tableName, dicData, dicCond);
            }
        }

        /// <summary>
        /// Deletes rows whose column matches any of the values and returns the count reported by
        /// SQLiteHelper.Delete.
        /// </summary>
        public static int Delete(string tableName, string column, List<string> obj)
        {
            return SQLiteHelper.Delete(connection, tableName, column, obj.ToArray());
        }

        public static int Delete(string tableName, string column, string value)
        {
            return SQLiteHelper.Delete(connection, tableName, column, new string[] { value }); ;
        }

        /// <summary>
        /// Blank or whitespace-only entries are skipped, and the counts of affected rows are
        /// summed. Any exception, including a null entry failing at Trim, rolls back the whole
        /// batch and returns 0. Callers therefore cannot tell a failure from zero affected rows.
        /// </summary>
        public static int ExcuteCommand(List<string> commandText)
        {
            // The transaction starts outside the try, so an exception while beginning it
            // propagates to the caller.
            SQLiteTransaction tx = connection.BeginTransaction();
            SQLiteCommand cmd = new SQLiteCommand(connection);
            cmd.Transaction = tx;

            try
            {
                int iret = 0;
                for (int i = 0; i < commandText.Count; i++)
                {
                    string str = commandText[i];
                    if (str.Trim().Length > 0)
                    {
                        cmd.CommandText = str;
                        iret += cmd.ExecuteNonQuery();
                    }
                }
                tx.Commit();
                return iret;
            }
            catch
            {
                tx.Rollback();

                return 0;
            }
            finally
            {
                tx.Dispose();
            }
        }

        /// <summary>
        /// Each command is bound to the new transaction before it runs. Unlike the list overload,
        /// an execution error is rethrown after rollback, and only a failed commit returns 0.
        /// </summary>
        public static int ExcuteCommand(SQLiteCommand[] commands)
        {
            SQLiteTransaction tx = connection.BeginTransaction();

            int iRet = 0;

            // Execution happens before the commit block, so an exception here is rolled back,
            // disposed and passed to the caller.
            try
            {
                foreach (SQLiteCommand cmd in commands)
                {
                    cmd.Transaction = tx;
                    iRet += cmd.ExecuteNonQuery();
                }
            }
            catch
            {
                tx.Rollback();
                tx.Dispose();
                throw;
            }

            // Reached only when every command ran, so a 0 here can only come from a failed commit.
            try
            {
                tx.Commit();
                return iRet;
            }
            catch
            {
                tx.Rollback();
                return 0;
            }
            finally
            {
                tx.Dispose();
            }
        }

        /// <summary>
        /// Runs one statement outside any transaction and returns the first column of the first
        /// row.
        /// </summary>
        public static object ExcuteCommand(string command)
        {
            return SQLiteHelper.ExecuteScalar(connection, command);
        }

        /// <summary>
        /// Gets stream from the column of sqlite data reader
        /// </summary>
        /// <param name="reader">fetching record</param>
        /// <param name="columnIndx">column index</param>
        /// <returns>binary stream</returns>
        public static System.IO.Stream GetStream(System.Data.SQLite.SQLiteDataReader reader, int columnIndx)
        {
            // Reads the blob in 2 KB chunks. Example: a 5000-byte value is read as 2048, 2048 and
            // 904 bytes, and the next call returns 0, which ends the loop.
            byte[] buffer = new byte[2 * 1024];
            long bytesRead;
            long startIndex = 0;

            MemoryStream stream = new MemoryStream();

            while ((bytesRead = reader.GetBytes(columnIndx, startIndex, buffer, 0, buffer.Length)) > 0)
            {
                stream.Write(buffer, 0, (int)bytesRead);
                startIndex += bytesRead;
            }

            // Rewinds the stream so the caller reads from the first byte.
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Drops the whole table, definition included, not just its rows.
        /// </summary>
        public static void FactoryReset(string tableName)
        {
            SQLiteHelper.DropTable(connection, tableName);
        }

        /// <summary>
        /// VACUUM rebuilds the file to reclaim free space. SQLite refuses it while a transaction is
        /// open on the connection.
        /// </summary>
        public static void Vacuum()
        {
            SQLiteHelper.Execute(connection, "VACUUM");
        }
    }

}
