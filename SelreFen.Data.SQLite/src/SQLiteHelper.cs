using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Text;

namespace SelreFen.Data.SQLite
{
    /// <summary>
    /// Runs SQL on an open System.Data.SQLite connection. The statements built here take their
    /// values as parameters; table and column names are put in as the caller gives them.
    /// </summary>
    public static class SQLiteHelper
    {
        public static int Execute(SQLiteConnection connection, string sql)
        {
            using (SQLiteCommand cmd = new SQLiteCommand(sql, connection))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        public static object ExecuteScalar(SQLiteConnection connection, string sql)
        {
            using (SQLiteCommand cmd = new SQLiteCommand(sql, connection))
            {
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// Fills one table (Tables[0]) with the rows the query returns.
        /// </summary>
        public static DataSet ExecuteDataSet(SQLiteConnection connection, string sql, params SQLiteParameter[] parameters)
        {
            using (SQLiteCommand cmd = new SQLiteCommand(sql, connection))
            {
                if (parameters != null)
                    cmd.Parameters.AddRange(parameters);
                DataSet ds = new DataSet();
                using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmd))
                {
                    adapter.Fill(ds);
                }
                return ds;
            }
        }

        /// <summary>
        /// Creates the table unless it exists; each entry of columns is a column definition such
        /// as "id CHAR(36) PRIMARY KEY NOT NULL".
        /// </summary>
        public static void CreateTable(SQLiteConnection connection, string tableName, string[] columns)
        {
            Execute(connection, string.Format("CREATE TABLE IF NOT EXISTS {0} ({1})", tableName, string.Join(", ", columns)));
        }

        public static void DropTable(SQLiteConnection connection, string tableName)
        {
            Execute(connection, string.Format("DROP TABLE IF EXISTS {0}", tableName));
        }

        /// <summary>
        /// Deletes the rows whose column equals one of values; returns how many went.
        /// </summary>
        public static int Delete(SQLiteConnection connection, string tableName, string column, string[] values)
        {
            if (values == null || values.Length == 0)
                return 0;
            using (SQLiteCommand cmd = new SQLiteCommand(connection))
            {
                string[] names = new string[values.Length];
                for (int i = 0; i < values.Length; i++)
                {
                    names[i] = "@v" + i;
                    cmd.Parameters.AddWithValue(names[i], values[i]);
                }
                cmd.CommandText = string.Format("DELETE FROM {0} WHERE {1} IN ({2})", tableName, column, string.Join(", ", names));
                return cmd.ExecuteNonQuery();
            }
        }

        public static int Insert(SQLiteConnection connection, string tableName, Dictionary<string, object> values)
        {
            using (SQLiteCommand cmd = new SQLiteCommand(connection))
            {
                return Insert(cmd, tableName, values);
            }
        }

        /// <summary>
        /// Inserts one row through cmd (so it runs in cmd's connection and transaction); the
        /// dictionary's keys are the columns.
        /// </summary>
        public static int Insert(SQLiteCommand cmd, string tableName, Dictionary<string, object> values)
        {
            cmd.Parameters.Clear();
            List<string> columns = new List<string>();
            List<string> names = new List<string>();
            foreach (KeyValuePair<string, object> item in values)
            {
                string name = "@v" + names.Count;
                columns.Add(item.Key);
                names.Add(name);
                cmd.Parameters.AddWithValue(name, item.Value ?? DBNull.Value);
            }
            cmd.CommandText = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", tableName,
                string.Join(", ", columns.ToArray()), string.Join(", ", names.ToArray()));
            return cmd.ExecuteNonQuery();
        }

        public static int Update(SQLiteCommand cmd, string tableName, Dictionary<string, object> values, string conditionColumn, object conditionValue)
        {
            Dictionary<string, object> conditions = new Dictionary<string, object>();
            conditions.Add(conditionColumn, conditionValue);
            return Update(cmd, tableName, values, conditions);
        }

        /// <summary>
        /// Sets the columns in values on the rows that match every entry of conditions.
        /// </summary>
        public static int Update(SQLiteCommand cmd, string tableName, Dictionary<string, object> values, Dictionary<string, object> conditions)
        {
            cmd.Parameters.Clear();
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("UPDATE {0} SET ", tableName);
            int n = 0;
            foreach (KeyValuePair<string, object> item in values)
            {
                string name = "@v" + n;
                sql.AppendFormat("{0}{1} = {2}", n == 0 ? string.Empty : ", ", item.Key, name);
                cmd.Parameters.AddWithValue(name, item.Value ?? DBNull.Value);
                n++;
            }
            if (conditions != null && conditions.Count > 0)
            {
                int w = 0;
                foreach (KeyValuePair<string, object> item in conditions)
                {
                    string name = "@w" + w;
                    sql.AppendFormat("{0}{1} = {2}", w == 0 ? " WHERE " : " AND ", item.Key, name);
                    cmd.Parameters.AddWithValue(name, item.Value ?? DBNull.Value);
                    w++;
                }
            }
            cmd.CommandText = sql.ToString();
            return cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// A DELETE statement as text, for the callers' lists of statements that run in one
        /// transaction. Text cannot carry parameters, so each id is put in as a quoted literal with
        /// its quotes doubled.
        /// </summary>
        public static string GetDeleteCommandText(string tableName, string column, string[] values)
        {
            if (values == null || values.Length == 0)
                return string.Empty;
            string[] literals = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
                literals[i] = "'" + (values[i] ?? string.Empty).Replace("'", "''") + "'";
            return string.Format("DELETE FROM {0} WHERE {1} IN ({2})", tableName, column, string.Join(", ", literals));
        }

        public static string GetDeleteAllCommandText(string tableName)
        {
            return string.Format("DELETE FROM {0}", tableName);
        }
    }
}
