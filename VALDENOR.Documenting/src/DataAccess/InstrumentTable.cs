/*
 * Stores instruments as rows of one SQLite table and reads them back, either as light
 * DITTaskHeader summaries or as whole DIInstrument objects. Each row holds plain header columns
 * (name, serial, times, counts, a searchKey text) plus className and a protobuf blob of the full
 * object. GetKeyValuePairs turns an instrument into column values for both Add and Update, and
 * HeaderDataRowParse turns a header row back into a DITTaskHeader for the list, page and search
 * queries. Full objects come back from the blob by resolving className to a type and deserializing
 * with protobuf-net. All queries are built as SQL text and run on the shared
 * TSQLiteHelper.Connection, and the static constructor asks for the table before any member runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Text;
using proto = ProtoBuf;
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.DataInterface;
using VALDENOR.Documenting.DataInterface.Instruments;
using VALDENOR.Documenting.Helper;
using VALDENOR.Documenting.Search;
using SelreFen.Application.Core;
using SelreFen.Data.SQLite;
namespace VALDENOR.Documenting.DataAccess
{
    #region  数据库接口
    /// <summary>
    /// Static data-access class for the instrument table; it has no instance state, and every
    /// member works through the shared connection held by TSQLiteHelper.
    /// </summary>
    public class InstrumentTable
    {
        #region 字段
        /// <summary>
        /// Table name used in every statement built here; the hand-written SQL in
        /// ResetResultCountSearchKey repeats it literally, so a rename must change both.
        /// </summary>
        private static readonly string tableName;
        /// <summary>
        /// The 14 header columns read by the list and search queries; it leaves out className and
        /// binaryData so summaries never fetch the blob, and every name here must match a column
        /// HeaderDataRowParse reads by name.
        /// </summary>
        private static readonly string columsStr;
        #endregion
        #region 构造
        /// <summary>
        /// Runs once, before the first use of any member, so the create-table request always
        /// precedes the first query.
        /// </summary>
        static InstrumentTable()
        {
            tableName = "instrumentTable";
            columsStr = "id, name, sn, note, owner, location, model, creationFlag, category, resultCount, groupID, searchKey, creationTime, updateTime";
            // Full schema of 16 columns: the 14 header columns plus className and binaryData,
            // which only the full-object loaders read. id and groupID are CHAR(36), the length of
            // a Guid in its default hyphenated string form.
            string[] Columns =
            {
                "id CHAR(36) PRIMARY KEY NOT NULL",
                "name VARCHAR",
                "sn VARCHAR",
                "note VARCHAR",
                "owner VARCHAR",
                "location VARCHAR",
                "model VARCHAR",
                "creationFlag INT(1)",
                "category INT(2)",
                "resultCount INT",
                "groupID CHAR(36)",
                "searchKey VARCHAR",
                "creationTime DATETIME",
                "updateTime DATETIME",
                "className VARCHAR(32)",
                "binaryData BLOB"
            };

            // Creates the table through TSQLiteHelper from the column definitions above.
            TSQLiteHelper.CreateTable(tableName, Columns);
        }
        #endregion
        #region 方法
        internal static int GetTotalCount()
        {
            // Counts every row in the table, across all groups.
            return TSQLiteHelper.GetCount(tableName);
        }
        internal static int GetInstrumentCountByGroup(Guid groupID)
        {
            // Passes the group id as a Guid string, the same form GetKeyValuePairs and
            // UpdateGroupID store in groupID.
            return TSQLiteHelper.GetCount(tableName, "groupID", groupID.ToString()); ;
        }
        internal static bool IsGuidExit(Guid id)
        {
            // Returns true when at least one row has this id as its hyphenated Guid string.
            string cmdText = string.Format("SELECT COUNT(*) FROM {0} WHERE id = '{1}'", tableName, id.ToString());
            return Convert.ToInt32(SQLiteHelper.ExecuteScalar(TSQLiteHelper.Connection, cmdText)) >= 1;
        }
        internal static TGroup GetGroup(Guid id)
        {
            // Reads the stored groupID of one instrument; Guid.Empty means the instrument sits at
            // the top level, so it maps to TGroup.RootGroup instead of a GroupTable lookup.
            Guid groupID = new Guid(Convert.ToString(TSQLiteHelper.ExcuteCommand(string.Format("SELECT groupID FROM {0} where id = '{1}'", tableName, id))));
            if (groupID == Guid.Empty)
                return TGroup.RootGroup;
            else
                return GroupTable.LoadGroup(groupID);
        }

        private static DITTaskHeader HeaderDataRowParse(DataRow row)
        {
            // Builds a DITTaskHeader from one row, reading each column by name, so the row must
            // come from a query that selects every column in columsStr.
            Guid id = new Guid(Convert.ToString(row["id"]));
            string m_name = Convert.ToString(row["name"]);
            string m_sn = Convert.ToString(row["sn"]);
            string m_note = Convert.ToString(row["note"]);
            string m_owner = Convert.ToString(row["owner"]);
            string m_location = Convert.ToString(row["location"]);
            string m_model = Convert.ToString(row["model"]);
            // creationFlag is read as an unsigned 16-bit number before the enum cast, while
            // category is read as a 32-bit int.
            CreationFlag m_creationFlag = (CreationFlag)Convert.ToUInt16(row["creationFlag"]);
            InstrumentCategory m_category = (InstrumentCategory)Convert.ToInt32(row["category"]);
            int m_resultCount = Convert.ToInt32(row["resultCount"]);
            Guid groupID = new Guid(Convert.ToString(row["groupID"]));
            string m_searchKey = Convert.ToString(row["searchKey"]);
            // Converts the stored time text with Convert.ToDateTime; the values are written as
            // "yyyy-MM-dd HH:mm:ss" by GetKeyValuePairs.
            DateTime m_creationTime = Convert.ToDateTime(row["creationTime"]);
            DateTime m_updateTime = Convert.ToDateTime(row["updateTime"]);
            return new DITTaskHeader(id, m_name, m_sn, m_note, m_owner, m_location, m_model, m_creationFlag, m_category, m_creationTime, m_updateTime, m_resultCount, groupID, m_searchKey);
        }

        /// <summary>
        /// Doubles every single quote so the text stays inside one quoted SQL literal, e.g. it's
        /// becomes it''s; null stays null.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取用于增加修改的键值对集
        /// </summary>
        /// <param name="instrument"></param>
        /// <param name="isUpdate">true表示修改,false表示增加</param>
        /// <returns></returns>
        private static Dictionary<string, object> GetKeyValuePairs(DIInstrument instrument, bool isUpdate)
        {
            // On insert the dictionary also carries id, category, creationFlag, groupID,
            // creationTime and className; an update leaves them out, so they keep their stored
            // values, and groupID changes only through UpdateGroupID.
            Dictionary<string, object> kv = new Dictionary<string, object>();
            if (!isUpdate)
            {
                kv.Add("id", instrument.ID.ToString());
                kv.Add("category", (int)instrument.Category);
                kv.Add("creationFlag", (int)instrument.CreationFlag);
                kv.Add("groupID", instrument.GroupID.ToString());
                // Times are stored as "yyyy-MM-dd HH:mm:ss" text, a fixed-width form whose string
                // order matches time order, which the text comparisons in the search methods
                // depend on.
                kv.Add("creationTime", instrument.CreateTime.ToString("yyyy-MM-dd HH:mm:ss"));
                // Stores only the short type name; the loaders prepend the Instruments namespace,
                // so a stored instrument type must live in that namespace to be read back.
                kv.Add("className", instrument.GetType().Name);
            }
            kv.Add("name", instrument.Name);
            kv.Add("sn", instrument.SN);
            kv.Add("note", instrument.Note);
            kv.Add("owner", instrument.Owner);
            kv.Add("location", instrument.Location);
            kv.Add("model", instrument.Model);
            kv.Add("resultCount", instrument.ResultCount);
            // searchKey is stored as the ToString() of the instrument's SearchKey, and the search
            // methods match keywords against this text with LIKE.
            kv.Add("searchKey", instrument.SearchKey.ToString());
            kv.Add("updateTime", instrument.UpdateTime.ToString("yyyy-MM-dd HH:mm:ss"));
            // The whole object is serialized with protobuf-net as DIInstrument into binaryData;
            // the header columns above repeat some of its values so lists can be read without
            // decoding the blob.
            MemoryStream ms = new MemoryStream();
            proto.Serializer.Serialize<DIInstrument>(ms, instrument);
            kv.Add("binaryData", ms.ToArray());
            ms.Close();
            ms.Dispose();
            return kv;
        }

        internal static List<DITTaskHeader> LoadTasksByGroupID(Guid groupID)
        {
            // Returns every instrument of one group as headers, with no paging; the list is
            // pre-sized to the row count.
            DataSet ds = TSQLiteHelper.Get(tableName, InstrumentTable.columsStr, "groupID", groupID.ToString());
            List<DITTaskHeader> _tasks = new List<DITTaskHeader>(ds.Tables[0].Rows.Count);
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                _tasks.Add(HeaderDataRowParse(row));
            }
            return _tasks;
        }

        internal static List<DITTaskHeader> LoadTasksByGroupID(Guid groupID, int offsetIndex, int count)
        {
            // Paged form of the group query: offsetIndex and count are passed to
            // TSQLiteHelper.GetPage along with the group filter.
            DataSet ds = TSQLiteHelper.GetPage(tableName, InstrumentTable.columsStr, "groupID", groupID.ToString(), offsetIndex, count);
            List<DITTaskHeader> _tasks = new List<DITTaskHeader>(ds.Tables[0].Rows.Count);
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                _tasks.Add(HeaderDataRowParse(row));
            }
            return _tasks;
        }
        internal static List<DITTaskHeader> LoadTasks(int offsetIndex, int count)
        {
            // Pages through all instruments regardless of group.
            DataSet ds = TSQLiteHelper.GetPage(tableName, InstrumentTable.columsStr, offsetIndex, count);
            List<DITTaskHeader> _tasks = new List<DITTaskHeader>(ds.Tables[0].Rows.Count);
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                _tasks.Add(HeaderDataRowParse(row));
            }
            return _tasks;
        }

        /// <summary>
        /// Returns null when no row has this id, when className resolves to no type, or when
        /// deserialization throws, since the catch swallows the exception.
        /// </summary>
        internal static DIInstrument Load(Guid id)
        {
            DIInstrument instrument = null;
            using (SQLiteCommand cmd = new SQLiteCommand(string.Format("SELECT className, binaryData FROM {0} where id = '{1}'", tableName, id.ToString()), TSQLiteHelper.Connection))
            {
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        string className = reader.GetString(0);
                        Stream stream = TSQLiteHelper.GetStream(reader, 1);
                        // Type.GetType with a namespace-qualified but not assembly-qualified name
                        // searches only the calling assembly and mscorlib; with throwOnError false
                        // an unknown name yields null instead of an exception.
                        Type type = Type.GetType("VALDENOR.Documenting.DataInterface.Instruments." + className, false, false);
                        if (type != null)
                        {
                            try
                            {
                                instrument = proto.Serializer.Deserialize(type, stream) as DIInstrument;
                            }
                            catch
                            {

                            }
                        }
                        // The blob stream is closed whether or not the type was found or the
                        // decode failed.
                        stream.Close();
                        stream.Dispose();
                    }
                }
            }
            return instrument;
        }

        internal static void Add(DIInstrument instrument)
        {
            // Inserts a new row with the full key set from GetKeyValuePairs(instrument, false),
            // including id and className.
            TSQLiteHelper.Add(tableName, GetKeyValuePairs(instrument, false));
        }

        internal static void Update(DIInstrument instrument)
        {
            // Matches the row by id alone and rewrites only the update-time set of columns,
            // including a freshly serialized blob.
            Dictionary<string, object> conditions = new Dictionary<string, object>();
            conditions.Add("id", instrument.ID.ToString());
            TSQLiteHelper.Update(tableName, GetKeyValuePairs(instrument, true), conditions);
        }

        internal static void UpdateGroupID(Guid deviceID, Guid groupID)
        {
            // Moves an instrument to another group by rewriting groupID only; the protobuf blob is
            // not touched, so any group id inside the serialized object keeps its old value.
            string updateSQL = string.Format("update {0} set groupID='{1}' where id = '{2}'", tableName, groupID.ToString(), deviceID.ToString());
            SQLiteHelper.Execute(TSQLiteHelper.Connection, updateSQL);
        }

        internal static void ResetResultCountSearchKey()
        {
            // Sets resultCount to 0 on every row and rebuilds searchKey as name, sn, note, owner
            // and location joined by four spaces, e.g. name "A" and sn "7" start the key as "A
            // 7    ". In SQLite, || gives NULL when any part is NULL, so such a row gets a NULL
            // searchKey.
            string updateSQL = @"update instrumentTable set resultCount=0,searchKey=name||'    '||sn||'    '||note||'    '||owner||'    '||location";
            SQLiteHelper.Execute(TSQLiteHelper.Connection, updateSQL);
        }



        /// <summary>
        /// 返回删除指定ID的设备的命令字符串
        /// </summary>
        /// <param name="instrumentId"></param>
        /// <returns></returns>
        internal static string DeleteCommandText(Guid instrumentId)
        {
            // Only builds the delete statement for one id; nothing is executed here, and the
            // caller must run the returned text.
            return string.Format("Delete from {0} where id = '{1}'", tableName, instrumentId);
        }

        internal static string DeleteCommandTexts(string[] ids)
        {
            // Builds, through SQLiteHelper, a delete statement for all the given ids on the id
            // column, without running it.
            return SQLiteHelper.GetDeleteCommandText(tableName, "id", ids);
        }

        internal static string DeleteAllCommandText()
        {
            // Returns the statement that deletes every row of this table; the caller decides when
            // to run it.
            return SQLiteHelper.GetDeleteAllCommandText(tableName);
        }

        
        #region 搜索任务
        /// <summary>
        /// Builds one WHERE clause from the enabled filters joined by " and "; first stays true
        /// until a clause is written, so the joiner goes only between clauses.
        /// </summary>
        internal static List<DITTaskHeader> Search(SearchCondition s, int offset, int count)
        {
            StringBuilder sb = new StringBuilder();
            // The pre-formatted SELECT is passed as the format string of AppendFormat, so it must
            // contain no braces; columsStr and tableName have none.
            sb.AppendFormat(CultureInfo.InvariantCulture, string.Format("SELECT {0} FROM {1} where ", columsStr, tableName));
            bool first = true;
            foreach (string key in s.SearchKeys)
            {
                if (first)
                    first = false;
                else
                    sb.Append(" and ");
                // Each keyword becomes its own LIKE test and all must match, e.g. keys "abc" and
                // "12" give searchKey like '%abc%' and searchKey like '%12%'.
                sb.AppendFormat("searchKey like '%{0}%'", EscapeSqlText(key));
            }
            #region 设备类别筛选
            if (s.IsCategoryEnable)
            {
                if (first)
                    first = false;
                else
                    sb.Append(" and ");
                sb.AppendFormat("category = {0}", (int)s.Category);
            }
            #endregion
            #region 执行状态筛选
            if (s.IsExtcuteEnable)
            {
                if (first)
                    first = false;
                else
                    sb.Append(" and ");
                // IsExecute picks instruments with results (resultCount > 0) or without any
                // (resultCount = 0).
                sb.AppendFormat("resultCount {0} 0", s.IsExecute ? ">" : "=");
            }
            #endregion
            #region 创建时间筛选
            if (s.CreationTime != DateTimeInternal.allTime)
            {
                // If CreationTime is none of the listed cases, the cutoff stays at the current
                // time.
                DateTimeEx searchTime = DateTime.Now;
                switch (s.CreationTime)
                {
                    case DateTimeInternal.aDay:
                        searchTime = DateTimeEx.Now.AddDays(-1);
                        break;
                    case DateTimeInternal.aWeek:
                        searchTime = DateTimeEx.Now.AddDays(-7);
                        break;
                    case DateTimeInternal.aMonth:
                        searchTime = DateTimeEx.Now.AddMonths(-1);
                        break;
                    case DateTimeInternal.threeMonths:
                        searchTime = DateTimeEx.Now.AddMonths(-3);
                        break;
                    case DateTimeInternal.sixMonths:
                        searchTime = DateTimeEx.Now.AddMonths(-6);
                        break;
                    case DateTimeInternal.aYear:
                        searchTime = DateTimeEx.Now.AddYears(-1);
                        break;
                }
                if (first)
                    first = false;
                else
                    sb.Append(" and ");
                // The cutoff is a date-only string compared as text against stored "yyyy-MM-dd
                // HH:mm:ss" values; a stored time on the cutoff day shares the date prefix and is
                // longer, so it compares greater and the whole cutoff day is included.
                sb.AppendFormat("creationTime > '{0}'", searchTime.ToString("yyyy-MM-dd"));
            }
            #endregion
            #region 更新时间筛选
            if (s.UpdateTime != DateTimeInternal.allTime)
            {
                DateTimeEx searchTime = DateTime.Now;
                switch (s.UpdateTime)
                {
                    case DateTimeInternal.aDay:
                        searchTime = DateTimeEx.Now.AddDays(-1);
                        break;
                    case DateTimeInternal.aWeek:
                        searchTime = DateTimeEx.Now.AddDays(-7);
                        break;
                    case DateTimeInternal.aMonth:
                        searchTime = DateTimeEx.Now.AddMonths(-1);
                        break;
                    case DateTimeInternal.threeMonths:
                        searchTime = DateTimeEx.Now.AddMonths(-3);
                        break;
                    case DateTimeInternal.sixMonths:
                        searchTime = DateTimeEx.Now.AddMonths(-6);
                        break;
                    case DateTimeInternal.aYear:
                        searchTime = DateTimeEx.Now.AddYears(-1);
                        break;
                }
                if (first)
                    first = false;
                else
                    sb.Append(" and ");
                // Same date-only text comparison as the creation filter, applied to updateTime.
                sb.AppendFormat("updateTime > '{0}'", searchTime.ToString("yyyy-MM-dd"));
            }
            #endregion
            // With no filter written, "1 = 1" completes the dangling "where" so the statement
            // stays valid and matches every row.
            if (first)
                sb.Append("1 = 1");
            // Sorts by descending rowid, then pages: count 20 with offset 40 returns rows 41 to 60
            // of that order.
            sb.AppendFormat(" order by rowid desc limit {0} offset {1}", count, offset);
            DataSet ds = SQLiteHelper.ExecuteDataSet(TSQLiteHelper.Connection, sb.ToString());
            List<DITTaskHeader> _tasks = new List<DITTaskHeader>(ds.Tables[0].Rows.Count);
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                _tasks.Add(HeaderDataRowParse(row));
            }
            return _tasks;
        }
        /// <summary>
        /// Repeats Search's WHERE building without ordering or paging, so its total matches what
        /// Search pages through; any filter change must be made in both methods.
        /// </summary>
        internal static int GetSearchCount(SearchCondition s)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(CultureInfo.InvariantCulture, string.Format("SELECT {0} FROM {1} where ", columsStr, tableName));
            bool first = true;
            foreach (string key in s.SearchKeys)
            {
                if (first)
                    first = false;
                else
                    sb.Append(" and ");
                sb.AppendFormat("searchKey like '%{0}%'", EscapeSqlText(key));
            }
            #region 设备类别筛选
            if (s.IsCategoryEnable)
            {
                if (first)
                    first = false;
                else
                    sb.Append(" and ");
                sb.AppendFormat("category = {0}", (int)s.Category);
            }
            #endregion
            #region 执行状态筛选
            if (s.IsExtcuteEnable)
            {
                if (first)
                    first = false;
                else
                    sb.Append(" and ");
                sb.AppendFormat("resultCount {0} 0", s.IsExecute ? ">" : "=");
            }
            #endregion
            #region 创建时间筛选
            if (s.CreationTime != DateTimeInternal.allTime)
            {
                DateTimeEx searchTime = DateTime.Now;
                switch (s.CreationTime)
                {
                    case DateTimeInternal.aDay:
                        searchTime = DateTimeEx.Now.AddDays(-1);
                        break;
                    case DateTimeInternal.aWeek:
                        searchTime = DateTimeEx.Now.AddDays(-7);
                        break;
                    case DateTimeInternal.aMonth:
                        searchTime = DateTimeEx.Now.AddMonths(-1);
                        break;
                    case DateTimeInternal.threeMonths:
                        searchTime = DateTimeEx.Now.AddMonths(-3);
                        break;
                    case DateTimeInternal.sixMonths:
                        searchTime = DateTimeEx.Now.AddMonths(-6);
                        break;
                    case DateTimeInternal.aYear:
                        searchTime = DateTimeEx.Now.AddYears(-1);
                        break;
                }
                if (first)
                    first = false;
                else
                    sb.Append(" and ");
                sb.AppendFormat("creationTime > '{0}'", searchTime.ToString("yyyy-MM-dd"));
            }
            #endregion
            #region 更新时间筛选
            if (s.UpdateTime != DateTimeInternal.allTime)
            {
                DateTimeEx searchTime = DateTime.Now;
                switch (s.UpdateTime)
                {
                    case DateTimeInternal.aDay:
                        searchTime = DateTimeEx.Now.AddDays(-1);
                        break;
                    case DateTimeInternal.aWeek:
                        searchTime = DateTimeEx.Now.AddDays(-7);
                        break;
                    case DateTimeInternal.aMonth:
                        searchTime = DateTimeEx.Now.AddMonths(-1);
                        break;
                    case DateTimeInternal.threeMonths:
                        searchTime = DateTimeEx.Now.AddMonths(-3);
                        break;
                    case DateTimeInternal.sixMonths:
                        searchTime = DateTimeEx.Now.AddMonths(-6);
                        break;
                    case DateTimeInternal.aYear:
                        searchTime = DateTimeEx.Now.AddYears(-1);
                        break;
                }
                if (first)
                    first = false;
                else
                    sb.Append(" and ");
                sb.AppendFormat("updateTime > '{0}'", searchTime.ToString("yyyy-MM-dd"));
            }
            #endregion
            if (first)
                sb.Append("1 = 1");
            // The total is the number of rows returned by the SELECT, not a COUNT(*) result.
            DataSet ds = SQLiteHelper.ExecuteDataSet(TSQLiteHelper.Connection, sb.ToString());
            return ds.Tables[0].Rows.Count;
        }


        /// <summary>
        /// Counts matches for a condition object with multi-category and inclusive time-range
        /// filters; hasWhere makes the first clause open with " where " and later ones join with "
        /// and ".
        /// </summary>
        internal static int GetSCPISearchCount(SCPITaskSearchCondition condication)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(CultureInfo.InvariantCulture, "select id from {0}", tableName);
            bool hasWhere = false;
            if (condication.Categorys.Count > 0)
            {
                if (!hasWhere)
                {
                    sb.Append(" where ");
                    hasWhere = true;
                }
                else
                    sb.Append(" and ");
                string[] strCategorys = new string[condication.Categorys.Count];
                for (int i = 0; i < condication.Categorys.Count; i++)
                    strCategorys[i] = string.Format("'{0}'", condication.Categorys[i].ToString());
                sb.Append(string.Format("category in ({0})", string.Join(",",strCategorys)));
            }
            if (condication.StartCreateTimeEnable)
            {
                if (!hasWhere)
                {
                    sb.Append(" where ");
                    hasWhere = true;
                }
                else
                    sb.Append(" and ");
                sb.Append("creationTime >= '");
                // Bounds use the full "yyyy-MM-dd HH:mm:ss" form, the same form stored in the
                // column, so >= and <= compare as text down to the second.
                sb.Append(condication.StartCreateTime.ToString("yyyy-MM-dd HH:mm:ss"));
                sb.Append("'");
            }
            if (condication.EndCreateTimeEnable)
            {
                if (!hasWhere)
                {
                    sb.Append(" where ");
                    hasWhere = true;
                }
                else
                    sb.Append(" and ");
                sb.Append("creationTime <= '");
                sb.Append(condication.EndCreateTime.ToString("yyyy-MM-dd HH:mm:ss"));
                sb.Append("'");
            }
            if (condication.StartUpdateTimeEnable)
            {
                if (!hasWhere)
                {
                    sb.Append(" where ");
                    hasWhere = true;
                }
                else
                    sb.Append(" and ");
                sb.Append("updateTime >= '");
                sb.Append(condication.StartUpdateTime.ToString("yyyy-MM-dd HH:mm:ss"));
                sb.Append("'");
            }
            if (condication.EndUpdateTimeEnable)
            {
                if (!hasWhere)
                {
                    sb.Append(" where ");
                    hasWhere = true;
                }
                else
                    sb.Append(" and ");
                sb.Append("updateTime <= '");
                sb.Append(condication.EndUpdateTime.ToString("yyyy-MM-dd HH:mm:ss"));
                sb.Append("'");
            }
            // LatestCount is not applied here, so this total may exceed what GetSCPISearchTasks
            // returns when LatestCount is set.
            DataSet ds = SQLiteHelper.ExecuteDataSet(TSQLiteHelper.Connection, sb.ToString());
            return ds.Tables[0].Rows.Count;
        }

        /// <summary>
        /// Uses the same filters as GetSCPISearchCount, then pages the result as headers; the two
        /// must stay in step for page totals to agree.
        /// </summary>
        internal static List<DITTaskHeader> GetSCPISearchTasks(SCPITaskSearchCondition condication, int offset, int count)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(CultureInfo.InvariantCulture, string.Format("SELECT {0} FROM {1}", columsStr, tableName));
            bool hasWhere = false;
            #region 添加条件语句
            if (condication.Categorys.Count > 0)
            {
                if (!hasWhere)
                {
                    sb.Append(" where ");
                    hasWhere = true;
                }
                else
                    sb.Append(" and ");
                string[] strCategorys = new string[condication.Categorys.Count];
                for (int i = 0; i < condication.Categorys.Count; i++)
                    strCategorys[i] = string.Format("'{0}'", condication.Categorys[i].ToString());
                sb.Append(string.Format("category in ({0})", string.Join(",", strCategorys)));
            }

            if (condication.StartCreateTimeEnable)
            {
                if (!hasWhere)
                {
                    sb.Append(" where ");
                    hasWhere = true;
                }
                else
                    sb.Append(" and ");
                sb.Append("creationTime >= '");
                sb.Append(condication.StartCreateTime.ToString("yyyy-MM-dd HH:mm:ss"));
                sb.Append("'");
            }

            if (condication.EndCreateTimeEnable)
            {
                if (!hasWhere)
                {
                    sb.Append(" where ");
                    hasWhere = true;
                }
                else
                    sb.Append(" and ");
                sb.Append("creationTime <= '");
                sb.Append(condication.EndCreateTime.ToString("yyyy-MM-dd HH:mm:ss"));
                sb.Append("'");
            }

            if (condication.StartUpdateTimeEnable)
            {
                if (!hasWhere)
                {
                    sb.Append(" where ");
                    hasWhere = true;
                }
                else
                    sb.Append(" and ");
                sb.Append("updateTime >= '");
                sb.Append(condication.StartUpdateTime.ToString("yyyy-MM-dd HH:mm:ss"));
                sb.Append("'");
            }

            if (condication.EndUpdateTimeEnable)
            {
                if (!hasWhere)
                {
                    sb.Append(" where ");
                    hasWhere = true;
                }
                else
                    sb.Append(" and ");
                sb.Append("updateTime <= '");
                sb.Append(condication.EndUpdateTime.ToString("yyyy-MM-dd HH:mm:ss"));
                sb.Append("'");
            }
            #endregion
            if (condication.LatestCount > 0)
            {
                // With LatestCount set, rows come newest rowid first and the page size is capped,
                // e.g. count 50 and LatestCount 10 give limit 10; offset is used unchanged.
                sb.Append(" order by rowid desc limit '" + Math.Min(count, condication.LatestCount).ToString() + "' offset '" + offset.ToString() + "'");
            }
            else
            {
                // Without LatestCount there is no ORDER BY, so the row order is whatever SQLite
                // returns.
                sb.Append(" limit '" + count + "' offset '" + offset + "'");
            }
            DataSet ds = SQLiteHelper.ExecuteDataSet(TSQLiteHelper.Connection, sb.ToString());
            List<DITTaskHeader> _tasks = new List<DITTaskHeader>(ds.Tables[0].Rows.Count);
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                _tasks.Add(HeaderDataRowParse(row));
            }
            return _tasks;
        }
        #endregion
        #endregion

        #region EndSequence
        /// <summary>
        /// Builds a SELECT of className and binaryData for an IN list: string ids are escaped and
        /// quoted, other objects are appended as they are, e.g. {"a","b"} gives 'a','b'. A null
        /// array returns an empty string.
        /// </summary>
        internal static string GetTaskIDsText(object[] ids)
        {
            if (ids != null)
            {
                StringBuilder sbIDs = new StringBuilder();
                bool isFirstIn = true;
                foreach (object id in ids)
                {
                    // Only strings are escaped; other values are appended through their own text
                    // form.
                    object value = id is string ? EscapeSqlText((string)id) : id;
                    if (isFirstIn)
                    {
                        if (id is string)
                            sbIDs.Append("'");
                        sbIDs.Append(value);
                        isFirstIn = false;
                    }
                    else
                    {
                        sbIDs.Append(",");
                        if (id is string)
                            sbIDs.Append("'");
                        sbIDs.Append(value);
                    }

                    if (id is string)
                        sbIDs.Append("'");
                }
                return string.Format("SELECT className, binaryData FROM {0} where id IN ({1});", tableName, sbIDs.ToString());
            }
            else
                return String.Empty;
        }

        /// <summary>
        /// Decodes each returned row like Load; rows whose class cannot be resolved or whose blob
        /// fails to decode are skipped, so the array can be shorter than ids, and its order follows
        /// the query result, not ids.
        /// </summary>
        internal static DIInstrument[] LoadTasks(string[] ids)
        {
            List<DIInstrument> tasks = new List<DIInstrument>();
            using (SQLiteCommand cmd = new SQLiteCommand(GetTaskIDsText(ids), TSQLiteHelper.Connection))
            {
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        DIInstrument instrument = null;
                        string className = reader.GetString(0);
                        Stream stream = TSQLiteHelper.GetStream(reader, 1);
                        Type type = Type.GetType("VALDENOR.Documenting.DataInterface.Instruments." + className, false, false);
                        if (type != null)
                        {
                            try
                            {
                                instrument = proto.Serializer.Deserialize(type, stream) as DIInstrument;
                                tasks.Add(instrument);
                            }
                            catch
                            {

                            }
                        }
                        stream.Close();
                        stream.Dispose();
                    }
                }
            }
            return tasks.ToArray();
        }

        /// <summary>
        /// Decodes an instrument from className and blob bytes already in memory, with the same
        /// namespace rule as Load; returns null on an unknown class or a failed decode.
        /// </summary>
        internal static DIInstrument LoadInstrument(string className, byte[] data)
        {
            DIInstrument instrument = null;
            Stream stream = new MemoryStream(data);
            Type type = Type.GetType("VALDENOR.Documenting.DataInterface.Instruments." + className, false, false);
            if (type != null)
            {
                try
                {
                    instrument = proto.Serializer.Deserialize(type, stream) as DIInstrument;
                }
                catch (Exception)
                {
                }
            }
            stream.Close();
            stream.Dispose();
            return instrument;
        }

        /// <summary>
        /// Hands the table to TSQLiteHelper.FactoryReset and then calls TSQLiteHelper.Vacuum;
        /// unlike the other members it is public.
        /// </summary>
        public static void FactoryReset()
        {
            TSQLiteHelper.FactoryReset(tableName);
            TSQLiteHelper.Vacuum();
        }
        #endregion
    }
    #endregion
}
