/*
 * Stores test results in one SQLite table, with the searchable header fields (result type,
 * operator, pass flag, execute time, task ID) kept as columns and the whole result object kept as
 * a protobuf blob in binaryData. The static constructor creates the table before any member of the
 * class runs. Add and Update turn a result into column values through GetKeyValuePairs. List and
 * search queries read only the header columns and turn each row into a DITRsultInfoHeader through
 * HeaderDataRowParse. Full results come back by deserializing binaryData in Load,
 * LoadResults(string[]) and LoadInstrumentResult, while the Delete methods only build SQL text for
 * the caller to run.
 */
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.DataInterface.Base;
using VALDENOR.Documenting.Helper;
using VALDENOR.Documenting.Search;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Text;
using SelreFen.Data.SQLite;

namespace VALDENOR.Documenting.DataAccess
{
    public class ResultTable
    {
        /// <summary>
        /// Table name used in every statement built here; it is set once, in the static
        /// constructor.
        /// </summary>
        private static readonly string tableName;
        /// <summary>
        /// Header columns read by the list and search queries. binaryData is left out so those
        /// queries do not load the serialized blobs, and HeaderDataRowParse reads exactly these
        /// names.
        /// </summary>
        private static readonly string columsStr;

        /// <summary>
        /// Runs before the first use of any member of the class, so the table-creation call happens
        /// before any query or insert made through this class.
        /// </summary>
        static ResultTable()
        {
            tableName = "resultTable";
            columsStr = "id, taskID, resultType, operator, isPassed, executeTime";

            // id is the primary key and holds a Guid string, taskID holds the result's
            // InstrumentID, and binaryData holds the protobuf form of the whole result.
            string[] columns = new string[]
            {
                "id CHAR(36) PRIMARY KEY NOT NULL" ,
                "taskID CHAR(36)",
                "resultType INT(1)",
                "operator VARCHAR",
                "isPassed BOOLEAN DEFAULT ( 0 )",
                "executeTime DATETIME",
                "binaryData BLOB",
            };

            TSQLiteHelper.CreateTable(tableName, columns);
        }

        internal static int GetTotalCount()
        {
            return TSQLiteHelper.GetCount(tableName);
        }

        internal static int GetResultCountByInstrument(Guid instrumentID)
        {
            // Counts rows whose taskID column equals the given Guid string, because the taskID
            // column stores each result's InstrumentID.
            return TSQLiteHelper.GetCount(tableName, "taskID", instrumentID.ToString());
        }

        /// <summary>
        /// True when at least one row has this id; since id is the primary key, the count is 0 or
        /// 1.
        /// </summary>
        internal static bool IsGuidExit(Guid id)
        {
            string sql = String.Format("SELECT COUNT(*) FROM {0} WHERE id = '{1}'", tableName, id.ToString());
            int count = Convert.ToInt32(SQLiteHelper.ExecuteScalar(TSQLiteHelper.Connection, sql));
            return (count >= 1);
        }

        /// <summary>
        /// Builds a header from one row of the columns in columsStr. Each value is read by column
        /// name, so the column order in the query does not matter. resultType is read as an
        /// unsigned 16-bit value before it is cast to ResultType.
        /// </summary>
        private static DITRsultInfoHeader HeaderDataRowParse(DataRow row)
        {
            Guid id = new Guid(Convert.ToString(row["id"]));
            Guid instrumentID = new Guid(Convert.ToString(row["taskID"]));
            ResultType resultType = (ResultType)Convert.ToUInt16(row["resultType"]);
            string @operator = Convert.ToString(row["operator"]);
            bool isPassed = Convert.ToBoolean(row["isPassed"]);
            DateTime executeTime = Convert.ToDateTime(row["executeTime"]);

            return new DITRsultInfoHeader(id, instrumentID, isPassed, resultType, @operator, executeTime);
        }

        /// <summary>
        /// Maps a result to column values for TSQLiteHelper. For an update, id, taskID and
        /// executeTime are left out, so those columns keep the values written when the row was
        /// added. resultType, operator, isPassed and binaryData are always included.
        /// </summary>
        private static Dictionary<string, object> GetKeyValuePairs(DITResultInfo result, bool isUpdate)
        {
            Dictionary<string, object> keyValues = new Dictionary<string, object>();

            if (!isUpdate)
            {
                keyValues.Add("id", result.ID.ToString());
                keyValues.Add("taskID", result.InstrumentID.ToString());
                // Written as yyyy-MM-dd HH:mm:ss, the same pattern the search methods use for
                // their executeTime bounds, so stored text and bounds are compared in the same
                // form.
                keyValues.Add("executeTime", result.ExecuteDateTime.ToString("yyyy-MM-dd HH:mm:ss"));
            }

            keyValues.Add("resultType", (int)result.ResultType);
            keyValues.Add("operator", result.Operator);
            keyValues.Add("isPassed", result.IsPassed);

            // The whole result is serialized with protobuf-net; Load and the other readers
            // deserialize this blob to get the full object back.
            MemoryStream ms = new MemoryStream();
            Serializer.Serialize(ms, result);
            keyValues.Add("binaryData", ms.ToArray());
            ms.Close();
            ms.Dispose();

            return keyValues;
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal; for example, a'b
        /// becomes a''b.
        /// </summary>
        private static string EscapeText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        internal static List<DITRsultInfoHeader> LoadResultsByTaskID(Guid taskID)
        {
            // Reads every header row for the task, with no paging.
            DataSet resultSet = TSQLiteHelper.Get(tableName, columsStr, "taskID", taskID.ToString());
            List<DITRsultInfoHeader> results = new List<DITRsultInfoHeader>(resultSet.Tables[0].Rows.Count);
            foreach (DataRow row in resultSet.Tables[0].Rows)
            {
                results.Add(HeaderDataRowParse(row));
            }

            return results;
        }

        internal static List<DITRsultInfoHeader> LoadResultsByTaskID(Guid taskID, int offsetIndex, int count)
        {
            // Same as the overload above, but returns only count rows starting at offsetIndex.
            DataSet resultSet = TSQLiteHelper.GetPage(tableName, columsStr, "taskID", taskID.ToString(), offsetIndex, count);
            List<DITRsultInfoHeader> results = new List<DITRsultInfoHeader>(resultSet.Tables[0].Rows.Count);
            foreach (DataRow row in resultSet.Tables[0].Rows)
            {
                results.Add(HeaderDataRowParse(row));
            }

            return results;
        }

        internal static List<DITRsultInfoHeader> LoadResults(int offsetIndex, int count)
        {
            // Pages through all results, whatever their task.
            DataSet resultSet = TSQLiteHelper.GetPage(tableName, columsStr, offsetIndex, count);
            List<DITRsultInfoHeader> results = new List<DITRsultInfoHeader>(resultSet.Tables[0].Rows.Count);
            foreach (DataRow row in resultSet.Tables[0].Rows)
            {
                results.Add(HeaderDataRowParse(row));
            }

            return results;
        }

        /// <summary>
        /// Returns the full result stored under id. It returns null when no row matches or when the
        /// blob cannot be deserialized, because the exception is caught and result stays null.
        /// </summary>
        internal static DITResultInfo Load(Guid id)
        {
            DITResultInfo result = null;
            using (SQLiteCommand cmd = new SQLiteCommand($"SELECT binaryData FROM { tableName } where id = '{ id.ToString() }'", TSQLiteHelper.Connection))
            {
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    //若有数据
                    if (reader.Read())
                    {
                        // Column 0 is binaryData, the only column selected.
                        Stream stream = TSQLiteHelper.GetStream(reader, 0);
                        Type type = typeof(DITResultInfo);

                        if (type != null)
                        {
                            try
                            {
                                result = Serializer.Deserialize(type, stream) as DITResultInfo;
                            }
                            catch (Exception)
                            {
                            }
                        }

                        // The stream is closed whether or not deserialization succeeded.
                        stream.Close();
                        stream.Dispose();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Inserts a new row with every column, including id, taskID and executeTime.
        /// </summary>
        internal static void Add(DITResultInfo result)
        {
            TSQLiteHelper.Add(tableName, GetKeyValuePairs(result, false));
        }

        /// <summary>
        /// Finds the row by id and rewrites only the columns that GetKeyValuePairs returns for an
        /// update.
        /// </summary>
        internal static void Update(DITResultInfo result)
        {
            Dictionary<string, object> whereArgs = new Dictionary<string, object>();
            whereArgs.Add("id", result.ID.ToString());
            TSQLiteHelper.Update(tableName, GetKeyValuePairs(result, true), whereArgs);
        }

        /// <summary>
        /// Returns SQL text only; nothing is run here. The Guid is interpolated in its default
        /// string form, the same form ToString gives when Add stores it.
        /// </summary>
        internal static string DeleteTaskResultsCommandText(Guid taskID)
        {
            return $"Delete from {tableName} where taskID = '{ taskID }'";
        }

        internal static string DeleteCommandText(Guid resultID)
        {
            return $"Delete from {tableName} where id = '{ resultID }'";
        }

        /// <summary>
        /// Builds the delete statement for several ids through SQLiteHelper; like the other Delete
        /// methods, it only returns text.
        /// </summary>
        internal static string DeleteCommandTexts(string[] ids)
        {
            return SQLiteHelper.GetDeleteCommandText(tableName, "id", ids);
        }

        internal static string DeleteAllCommandText()
        {
            return SQLiteHelper.GetDeleteAllCommandText(tableName);
        }

        /// <summary>
        /// Counts the results that match the condition. Each filter is added only when it is
        /// active: ResultType and IsPassed when 0 or above, Operators when the list is not empty,
        /// and each time bound when its Enable flag is set. The contain flag puts where before the
        /// first active filter and and before each later one. For example, ResultType 1 and
        /// IsPassed 0 give select id from resultTable where resultType = '1' and isPassed = '0'.
        /// </summary>
        internal static int GetSCPISearchCount(SCPIResultSearchCondition condication)
        {
            StringBuilder selectSql = new StringBuilder();
            selectSql.AppendFormat(CultureInfo.InvariantCulture, "select id from {0}", tableName);
            bool contain = false;
            if (condication.ResultType >= 0)
            {
                if (!contain)
                {
                    selectSql.Append(" where ");
                    contain = true;
                }
                else
                {
                    selectSql.Append(" and ");
                }
                selectSql.Append("resultType = '");
                selectSql.Append(condication.ResultType.ToString());
                selectSql.Append("'");
            }
            if (condication.IsPassed >= 0)
            {
                if (!contain)
                {
                    selectSql.Append(" where ");
                    contain = true;
                }
                else
                {
                    selectSql.Append(" and ");
                }
                selectSql.Append("isPassed = '");
                selectSql.Append(condication.IsPassed.ToString());
                selectSql.Append("'");
            }
            if (condication.Operators.Count > 0)
            {
                if (!contain)
                {
                    selectSql.Append(" where ");
                    contain = true;
                }
                else
                {
                    selectSql.Append(" and ");
                }
                string[] oper = new string[condication.Operators.Count];
                for (int i = 0; i < condication.Operators.Count; i++)
                {
                    // Each operator is escaped and quoted, so the operators x and a'b give
                    // operator in ('x','a''b').
                    oper[i] = String.Format("'{0}'", EscapeText(condication.Operators[i]));
                }
                selectSql.Append(String.Format("operator in ({0})", string.Join(",", oper)));
            }
            if (condication.StartExecuteTimeEnable)
            {
                if (!contain)
                {
                    selectSql.Append(" where ");
                    contain = true;
                }
                else
                {
                    selectSql.Append(" and ");
                }
                selectSql.Append("executeTime >= '");
                // Uses the same text pattern that Add writes into executeTime, so the >= test
                // compares strings in the same format.
                selectSql.Append(condication.StartExecuteTime.ToString("yyyy-MM-dd HH:mm:ss"));
                selectSql.Append("'");
            }
            if (condication.EndExecuteTimeEnable)
            {
                if (!contain)
                {
                    selectSql.Append(" where ");
                    contain = true;
                }
                else
                {
                    selectSql.Append(" and ");
                }
                selectSql.Append("executeTime <= '");
                selectSql.Append(condication.EndExecuteTime.ToString("yyyy-MM-dd HH:mm:ss"));
                selectSql.Append("'");
            }

            // All matching ids are read and then counted in memory.
            DataSet results = SQLiteHelper.ExecuteDataSet(TSQLiteHelper.Connection, selectSql.ToString(), null);
            int rcount = results.Tables[0].Rows.Count;
            // LatestCount caps the total. With 120 matches and LatestCount 50, the count is 50;
            // with LatestCount 0 or less, all 120 are counted.
            if (condication.LatestCount > 0 && rcount > condication.LatestCount)
            {
                return condication.LatestCount;
            }
            else
            {
                return rcount;
            }
        }

        /// <summary>
        /// Returns one page of headers using the same filters that GetSCPISearchCount builds, so
        /// page contents agree with that count. Without LatestCount, rows are paged in the table's
        /// default order; with it, they are ordered by rowid from highest to lowest.
        /// </summary>
        internal static List<DITRsultInfoHeader> GetSCPISearchResults(SCPIResultSearchCondition condication, int offset, int count)
        {
            StringBuilder selectSql = new StringBuilder();
            selectSql.AppendFormat(CultureInfo.InvariantCulture, "select {0} from {1}", columsStr, tableName);
            bool contain = false;
            if (condication.ResultType >= 0)
            {
                if (!contain)
                {
                    selectSql.Append(" where ");
                    contain = true;
                }
                else
                {
                    selectSql.Append(" and ");
                }
                selectSql.Append("resultType = '");
                selectSql.Append(condication.ResultType.ToString());
                selectSql.Append("'");
            }
            if (condication.IsPassed >= 0)
            {
                if (!contain)
                {
                    selectSql.Append(" where ");
                    contain = true;
                }
                else
                {
                    selectSql.Append(" and ");
                }
                selectSql.Append("isPassed = '");
                selectSql.Append(condication.IsPassed.ToString());
                selectSql.Append("'");
            }
            if (condication.Operators.Count > 0)
            {
                if (!contain)
                {
                    selectSql.Append(" where ");
                    contain = true;
                }
                else
                {
                    selectSql.Append(" and ");
                }
                string[] oper = new string[condication.Operators.Count];
                for (int i = 0; i < condication.Operators.Count; i++)
                {
                    oper[i] = String.Format("'{0}'", EscapeText(condication.Operators[i]));
                }
                selectSql.Append(String.Format("operator in ({0})", string.Join(",", oper)));
            }
            if (condication.StartExecuteTimeEnable)
            {
                if (!contain)
                {
                    selectSql.Append(" where ");
                    contain = true;
                }
                else
                {
                    selectSql.Append(" and ");
                }
                selectSql.Append("executeTime >= '");
                selectSql.Append(condication.StartExecuteTime.ToString("yyyy-MM-dd HH:mm:ss"));
                selectSql.Append("'");
            }
            if (condication.EndExecuteTimeEnable)
            {
                if (!contain)
                {
                    selectSql.Append(" where ");
                    contain = true;
                }
                else
                {
                    selectSql.Append(" and ");
                }
                selectSql.Append("executeTime <= '");
                selectSql.Append(condication.EndExecuteTime.ToString("yyyy-MM-dd HH:mm:ss"));
                selectSql.Append("'");
            }
            // Example: with LatestCount 50 and count 20, offset 40 gives limit 10. Offset 60 gives
            // min(20, -10) = -10, which Math.Max raises to 0, so the page is empty.
            if (condication.LatestCount > 0)
            {
                // The limit is also cut by the rows left before LatestCount, so no page goes past
                // the latest LatestCount rows.
                selectSql.Append(" order by rowid desc limit '" + Math.Max(0, Math.Min(count, condication.LatestCount - offset)) + "' offset '" + offset + "'");
            }
            else
            {
                // Without LatestCount, the page is simply count rows starting at offset.
                selectSql.Append(" limit '" + count + "' offset '" + offset + "'");
            }

            DataSet resultSet = SQLiteHelper.ExecuteDataSet(TSQLiteHelper.Connection, selectSql.ToString(), null);
            List<DITRsultInfoHeader> results = new List<DITRsultInfoHeader>(resultSet.Tables[0].Rows.Count);
            foreach (DataRow row in resultSet.Tables[0].Rows)
            {
                results.Add(HeaderDataRowParse(row));
            }
            return results;
        }

        /// <summary>
        /// Loads full results for the given ids with a single IN query. A row whose blob fails to
        /// deserialize is left out, so the array can be shorter than ids, and its order is the
        /// order in which the query returns rows rather than the order of ids.
        /// </summary>
        internal static DITResultInfo[] LoadResults(string[] ids)
        {
            List<DITResultInfo> results = new List<DITResultInfo>();
            // The string[] is passed as object[] through array covariance, so each id is treated
            // as a string, escaped and quoted.
            using (SQLiteCommand cmd = new SQLiteCommand(GetResultIDsText(ids), TSQLiteHelper.Connection))
            {
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    //若有数据
                    while (reader.Read())
                    {
                        DITResultInfo hl7Res = null;
                        Stream stream = TSQLiteHelper.GetStream(reader, 0);
                        Type type = typeof(DITResultInfo);

                        if (type != null)
                        {
                            try
                            {
                                hl7Res = Serializer.Deserialize(type, stream) as DITResultInfo;
                                results.Add(hl7Res);
                            }
                            catch (Exception)
                            {
                            }
                        }

                        stream.Close();
                        stream.Dispose();
                    }
                }
            }

            return results.ToArray();
        }

        /// <summary>
        /// Builds a select of binaryData for the listed ids, or an empty string when ids is null.
        /// Strings are escaped and quoted, other values are appended through their default text,
        /// and a comma goes before every value but the first. For example, ids a and b give SELECT
        /// binaryData FROM resultTable where id IN ('a','b');
        /// </summary>
        internal static string GetResultIDsText(object[] ids)
        {
            if (ids != null)
            {
                StringBuilder build = new StringBuilder();
                bool isFirst = true;
                foreach (object value in ids)
                {
                    if (isFirst)
                    {
                        if (value is string)
                        {
                            build.Append("'");
                        }

                        build.Append(value is string ? EscapeText(value) : value);
                        isFirst = false;
                    }
                    else
                    {
                        build.Append(",");
                        if (value is string)
                        {
                            build.Append("'");
                        }

                        build.Append(value is string ? EscapeText(value) : value);
                    }

                    if (value is string)
                    {
                        build.Append("'");
                    }
                }

                return string.Format("SELECT binaryData FROM {0} where id IN ({1});", tableName, build.ToString());
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Deserializes a result from bytes already in memory, such as a binaryData blob read
        /// elsewhere, and returns null when deserialization throws.
        /// </summary>
        internal static DITResultInfo LoadInstrumentResult(byte[] data)
        {
            DITResultInfo result = null;
            Stream stream = new MemoryStream(data);
            Type type = typeof(DITResultInfo);
            if (type != null)
            {
                try
                {
                    result = Serializer.Deserialize(type, stream) as DITResultInfo;
                }
                catch (Exception)
                {
                }
            }
            stream.Close();
            stream.Dispose();

            return result;
        }

        /// <summary>
        /// 恢复出厂
        /// </summary>
        public static void FactoryReset()
        {
            // The reset of this table runs first, then Vacuum runs on the database.
            TSQLiteHelper.FactoryReset(tableName);
            TSQLiteHelper.Vacuum();
        }
    }
}
