/*
 * Reads and writes the SQLite table of groups through static methods, one TGroup per row. Group
 * rows form a tree by parentGroupID. A Guid.Empty parent means the top level, which is queried as
 * level = 1. Readers fetch a DataSet through TSQLiteHelper and turn each row into a TGroup with
 * DataRowParse. Writers build a column-to-value dictionary with GetGroupKeyValuePairs. Search and
 * GetSearchCount assemble the same WHERE clause from name keywords and relative time windows.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SQLite;
using System.Data;
using SelreFen.Data.SQLite;
using VALDENOR.Documenting.Helper;
using VALDENOR.Documenting.Common;
using SelreFen.Application.Core;
using System.Globalization;
using VALDENOR.Documenting.Search;

namespace VALDENOR.Documenting.DataAccess
{
	public class GroupTable
	{
		private static readonly string tableName;
		/// <summary>
		/// The column order used by every SELECT. DataRowParse reads columns by name, so the order
		/// here only affects the result layout.
		/// </summary>
		private static readonly string columsStr;

		/// <summary>
		/// C# runs a static constructor before the first use of any static member, so CreateTable
		/// is called before any query here.
		/// </summary>
		static GroupTable()
		{
			tableName = "groupTable";
			columsStr = "id, creationFlag, name, level, parentGroupID, childGroupCount, childTaskCount, creationTime, updateTime";

			string[] columsArray = new string[] { "id CHAR(36) PRIMARY KEY NOT NULL", "creationFlag INT(1)", "name VARCHAR", "level INT(1)", "parentGroupID CHAR(36)",
                    "childGroupCount INT", "childTaskCount INT", "creationTime DATETIME", "updateTime DATETIME"};
			TSQLiteHelper.CreateTable(tableName, columsArray);
		}

		internal static int GetTotalCount()
		{
			return TSQLiteHelper.GetCount(tableName);
		}

		internal static int GetCountByParentID(Guid parentID)
		{
			// Guid.Empty stands for the root. Roots are counted as rows with level 1 rather than
			// by parentGroupID.
			if (parentID == Guid.Empty)
				return TSQLiteHelper.GetCount(tableName, "level", "1");
			return TSQLiteHelper.GetCount(tableName, "parentGroupID", parentID.ToString());
		}

		internal static bool IsGuidExit(Guid id)
		{
			// A count of at least one row with this id means the id is taken.
			string strCommand = String.Format("SELECT COUNT(*) FROM {0} WHERE id = '{1}'", tableName, id.ToString());
			return Convert.ToInt32(SQLiteHelper.ExecuteScalar(TSQLiteHelper.Connection, strCommand)) >= 1;
		}

		/// <summary>
		/// Builds a TGroup from one row. Convert.ToInt16 on level throws OverflowException for
		/// values outside Int16. Non-GUID text in id or parentGroupID makes new Guid throw
		/// FormatException.
		/// </summary>
		private static TGroup DataRowParse(DataRow row)
		{
			Guid id = new Guid(Convert.ToString(row["id"]));
			CreationFlag creationFlag = (CreationFlag)Convert.ToUInt16(row["creationFlag"]);
			string name = Convert.ToString(row["name"]);
			UInt16 level = (UInt16)Convert.ToInt16(row["level"]);
			Guid parentGroupID = new Guid(Convert.ToString(row["parentGroupID"]));
			int childGroupCount = Convert.ToInt32(row["childGroupCount"]);
			int childTaskCount = Convert.ToInt32(row["childTaskCount"]);
			DateTime creationTime = Convert.ToDateTime(row["creationTime"]);
			DateTime updateTime = Convert.ToDateTime(row["updateTime"]);

			return new TGroup(id, creationFlag, name, level, parentGroupID, childGroupCount, childTaskCount, creationTime, updateTime);
		}

		/// <summary>
		/// For an insert (isUpdate false) all nine columns are written. For an update only name,
		/// childGroupCount, childTaskCount and updateTime are written, so id, flag, level, parent
		/// and creationTime keep their inserted values. Times are stored as "yyyy-MM-dd HH:mm:ss"
		/// text.
		/// </summary>
		private static Dictionary<string, object> GetGroupKeyValuePairs(TGroup group, bool isUpdate)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			if (!isUpdate)
			{
				dictionary.Add("id", group.ID.ToString());
				dictionary.Add("creationFlag", (UInt16)group.CreationFlag);
				dictionary.Add("level", group.Level);
				dictionary.Add("parentGroupID", group.ParentGroupID.ToString());
				dictionary.Add("creationTime", group.CreationTime.ToString("yyyy-MM-dd HH:mm:ss"));
			}
			dictionary.Add("name", group.Name);
			dictionary.Add("childGroupCount", group.ChildGroupCount);
			dictionary.Add("childTaskCount", group.ChildTaskCount);
			dictionary.Add("updateTime", group.UpdateTime.ToString("yyyy-MM-dd HH:mm:ss"));

			return dictionary;
		}

		/// <summary>
		/// Pages over the whole table with no filter.
		/// </summary>
		internal static List<TGroup> LoadGroups(int startIndex, int count)
		{
			DataSet ds = TSQLiteHelper.GetPage(tableName, columsStr, startIndex, count);
			List<TGroup> groups = new List<TGroup>(ds.Tables[0].Rows.Count);
			foreach (DataRow row in ds.Tables[0].Rows)
			{
				groups.Add(DataRowParse(row));
			}

			return groups;
		}

		internal static TGroup LoadGroup(Guid groupID)
		{
			// An empty id returns null without querying. Otherwise the id must exist, because the
			// first row is read without a count check.
			if (groupID == Guid.Empty)
				return null;
			DataSet ds = TSQLiteHelper.Get(tableName, columsStr, "id", groupID.ToString());
			return DataRowParse(ds.Tables[0].Rows[0]);
		}

		/// <summary>
		/// The paged form of LoadGroupsByParentID. offsetIndex and count go straight to GetPage.
		/// </summary>
		internal static List<TGroup> LoadGroups(Guid parentID, int offsetIndex, int count)
		{
			DataSet ds = null;
			if (Guid.Empty == parentID)
				ds = TSQLiteHelper.GetPage(tableName, columsStr, "level", "1", offsetIndex, count);
			else
				ds = TSQLiteHelper.GetPage(tableName, columsStr, "parentGroupID", parentID.ToString(), offsetIndex, count);
			List<TGroup> groups = new List<TGroup>(ds.Tables[0].Rows.Count);
			foreach (DataRow row in ds.Tables[0].Rows)
			{
				groups.Add(DataRowParse(row));
			}

			return groups;
		}

		internal static List<TGroup> LoadGroupsByParentID(Guid parentID)
		{
			DataSet ds = null;
			if (Guid.Empty == parentID)
				ds = TSQLiteHelper.Get(tableName, columsStr, "level", "1");
			else
				ds = TSQLiteHelper.Get(tableName, columsStr, "parentGroupID", parentID.ToString());
			List<TGroup> groups = new List<TGroup>(ds.Tables[0].Rows.Count);
			foreach (DataRow row in ds.Tables[0].Rows)
			{
				groups.Add(DataRowParse(row));
			}

			return groups;
		}

		internal static void Add(TGroup group)
		{
			TSQLiteHelper.Add(tableName, GetGroupKeyValuePairs(group, false));
		}

		internal static void Update(TGroup group)
		{
			Dictionary<string, object> whereKeyValuePairs = new Dictionary<string, object>();
			whereKeyValuePairs.Add("id", group.ID.ToString());
			TSQLiteHelper.Update(tableName, GetGroupKeyValuePairs(group, true), whereKeyValuePairs);
		}

		/// <summary>
		/// Sets childTaskCount to 0 on every row, with no WHERE clause.
		/// </summary>
		internal static void ResetTaskCount()
		{
			TSQLiteHelper.ExcuteCommand(String.Format("update {0} set childTaskCount = '0'", tableName));
		}

		internal static void Delete(Guid id)
		{
			TSQLiteHelper.Delete(tableName, "id", id.ToString());
		}

		/// <summary>
		/// Returns the DELETE statement text without running it, unlike Delete above, which
		/// executes immediately.
		/// </summary>
		internal static string DeleteCommandText(Guid groupId)
		{
			return string.Format("Delete from {0} where id = '{1}'", tableName, groupId);
		}

		internal static string DeleteCommandTexts(string[] ids)
		{
			return SQLiteHelper.GetDeleteCommandText(tableName, "id", ids);
		}

		internal static string DeleteAllCommandText()
		{
			return SQLiteHelper.GetDeleteAllCommandText(tableName);
		}

		/// <summary>
		/// Builds a single "where" clause by ANDing each condition in turn. Keys {"a","b"} with a
		/// one-week creation window give: name like '%a%' and name like '%b%' and creationTime &gt;
		/// the date seven days back, then ordering and paging.
		/// </summary>
		internal static List<TGroup> Search(SearchCondition s, int offset, int count)
		{
			StringBuilder strCommand = new StringBuilder();
			strCommand.AppendFormat(CultureInfo.InvariantCulture, string.Format("SELECT {0} FROM {1} where ", columsStr, tableName));
			bool isFirstKey = true;
			foreach (string key in s.SearchKeys)
			{
				if (isFirstKey)
					isFirstKey = false;
				else
					strCommand.Append(" and ");

				// Single quotes are doubled so the key stays inside the SQL literal, so it's
				// becomes it''s. A null key is formatted as an empty string, which matches '%%'.
				strCommand.AppendFormat("name like '%{0}%'", key == null ? key : key.Replace("'", "''"));
			}

			if (s.CreationTime != DateTimeInternal.allTime)
			{
				// The cutoff starts at now and is moved back by the chosen window. A value with no
				// case keeps now. Only the date part is written, so the time of day is dropped
				// from the cutoff.
				DateTimeEx time = DateTime.Now;
				switch (s.CreationTime)
				{
					case DateTimeInternal.aDay:
						time = DateTimeEx.Now.AddDays(-1);
						break;
					case DateTimeInternal.aWeek:
						time = DateTimeEx.Now.AddDays(-7);
						break;
					case DateTimeInternal.aMonth:
						time = DateTimeEx.Now.AddMonths(-1);
						break;
					case DateTimeInternal.threeMonths:
						time = DateTimeEx.Now.AddMonths(-3);
						break;
					case DateTimeInternal.sixMonths:
						time = DateTimeEx.Now.AddMonths(-6);
						break;
					case DateTimeInternal.aYear:
						time = DateTimeEx.Now.AddYears(-1);
						break;
				}
				// isFirstKey is still true when no name key preceded this condition, so no " and "
				// is written.
				if (isFirstKey)
					isFirstKey = false;
				else
					strCommand.Append(" and ");

				strCommand.AppendFormat("creationTime > '{0}'", time.ToString("yyyy-MM-dd"));
			}

			if (s.UpdateTime != DateTimeInternal.allTime)
			{
				DateTimeEx time = DateTime.Now;
				switch (s.UpdateTime)
				{
					case DateTimeInternal.aDay:
						time = DateTimeEx.Now.AddDays(-1);
						break;
					case DateTimeInternal.aWeek:
						time = DateTimeEx.Now.AddDays(-7);
						break;
					case DateTimeInternal.aMonth:
						time = DateTimeEx.Now.AddMonths(-1);
						break;
					case DateTimeInternal.threeMonths:
						time = DateTimeEx.Now.AddMonths(-3);
						break;
					case DateTimeInternal.sixMonths:
						time = DateTimeEx.Now.AddMonths(-6);
						break;
					case DateTimeInternal.aYear:
						time = DateTimeEx.Now.AddYears(-1);
						break;
				}
				if (isFirstKey)
					isFirstKey = false;
				else
					strCommand.Append(" and ");

				strCommand.AppendFormat("updateTime > '{0}'", time.ToString("yyyy-MM-dd"));
			}

			// When no condition was added, "1 = 1" completes the dangling "where".
			if (isFirstKey)
				strCommand.Append("1 = 1");
			// Newest inserted rows come first. With count 20 and offset 40, rows 41 to 60 of that
			// order are returned.
			strCommand.AppendFormat(CultureInfo.InvariantCulture, string.Format(" order by rowid desc limit {0} offset {1}", count, offset));

			DataSet ds = SQLiteHelper.ExecuteDataSet(TSQLiteHelper.Connection, strCommand.ToString(), null);
			List<TGroup> groups = new List<TGroup>(ds.Tables[0].Rows.Count);
			foreach (DataRow row in ds.Tables[0].Rows)
			{
				groups.Add(DataRowParse(row));
			}

			return groups;
		}

		/// <summary>
		/// Repeats Search's WHERE construction without ordering or paging, so both must change
		/// together to keep page counts consistent. The count is the number of rows in the loaded
		/// DataSet, so every matching row is fetched.
		/// </summary>
		internal static int GetSearchCount(SearchCondition s)
		{
			StringBuilder strCommand = new StringBuilder();
			strCommand.AppendFormat(CultureInfo.InvariantCulture, string.Format("SELECT {0} FROM {1} where ", columsStr, tableName));
			bool isFirstKey = true;
			foreach (String key in s.SearchKeys)
			{
				if (isFirstKey)
					isFirstKey = false;
				else
					strCommand.Append(" and ");
				strCommand.AppendFormat("name like '%{0}%'", key == null ? key : key.Replace("'", "''"));
			}

			if (s.CreationTime != DateTimeInternal.allTime)
			{
				DateTimeEx time = DateTime.Now;
				switch (s.CreationTime)
				{
					case DateTimeInternal.aDay:
						time = DateTimeEx.Now.AddDays(-1);
						break;
					case DateTimeInternal.aWeek:
						time = DateTimeEx.Now.AddDays(-7);
						break;
					case DateTimeInternal.aMonth:
						time = DateTimeEx.Now.AddMonths(-1);
						break;
					case DateTimeInternal.threeMonths:
						time = DateTimeEx.Now.AddMonths(-3);
						break;
					case DateTimeInternal.sixMonths:
						time = DateTimeEx.Now.AddMonths(-6);
						break;
					case DateTimeInternal.aYear:
						time = DateTimeEx.Now.AddYears(-1);
						break;
				}
				if (isFirstKey)
					isFirstKey = false;
				else
					strCommand.Append(" and ");

				strCommand.AppendFormat("creationTime > '{0}'", time.ToString("yyyy-MM-dd"));
			}

			if (s.UpdateTime != DateTimeInternal.allTime)
			{
				DateTimeEx time = DateTime.Now;
				switch (s.UpdateTime)
				{
					case DateTimeInternal.aDay:
						time = DateTimeEx.Now.AddDays(-1);
						break;
					case DateTimeInternal.aWeek:
						time = DateTimeEx.Now.AddDays(-7);
						break;
					case DateTimeInternal.aMonth:
						time = DateTimeEx.Now.AddMonths(-1);
						break;
					case DateTimeInternal.threeMonths:
						time = DateTimeEx.Now.AddMonths(-3);
						break;
					case DateTimeInternal.sixMonths:
						time = DateTimeEx.Now.AddMonths(-6);
						break;
					case DateTimeInternal.aYear:
						time = DateTimeEx.Now.AddYears(-1);
						break;
				}
				if (isFirstKey)
					isFirstKey = false;
				else
					strCommand.Append(" and ");

				strCommand.AppendFormat("updateTime > '{0}'", time.ToString("yyyy-MM-dd"));
			}

			if (isFirstKey)
				strCommand.Append("1 = 1");
			DataSet ds = SQLiteHelper.ExecuteDataSet(TSQLiteHelper.Connection, strCommand.ToString(), null);
			return ds.Tables[0].Rows.Count;
		}

		/// <summary>
		/// Hands the table to TSQLiteHelper.FactoryReset, then calls Vacuum on the database.
		/// </summary>
		public static void FactoryReset()
		{
			TSQLiteHelper.FactoryReset(tableName);
			TSQLiteHelper.Vacuum();
		}
	}
}
