/*
 * Stores quick-test results in one SQLite table, with searchable header columns beside a protobuf
 * blob that holds the whole result. The static constructor creates the table before any member
 * runs. Counting and listing follow the static ChosenCategory filter, where Group means no filter.
 * LoadResults returns headers only, and Load deserializes the full object from the blob by id. Add
 * writes every column, while Update rewrites only name, sn, operator and the blob. The delete
 * helpers build SQL text and leave running it to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using System.Data;
using System.IO;

using VALDENOR.Documenting.Helper;
using SelreFen.Data.SQLite;
using SelreFen.Conversion;
using VALDENOR.Documenting.DataInterface;
using ProtoBuf;
using VALDENOR.Documenting.DataInterface.QuickTest;
using VALDENOR.Documenting.Common;

namespace VALDENOR.Documenting.DataAccess
{
    public class QuickTestResultTable
    {
        private static readonly string tableName;
        /// <summary>
        /// Holds the header columns only and leaves out binaryData, so page queries never fetch the
        /// blob.
        /// </summary>
        private static readonly string columsStr;


        /// <summary>
        /// Filter shared by GetTotalCount and LoadResults. Group, the default, selects every row;
        /// any other value matches the category column by its integer code. The field is static, so
        /// a change affects every caller at once.
        /// </summary>
        public static InstrumentCategory ChosenCategory = InstrumentCategory.Group;

        

        /// <summary>
        /// Runs once before first use and has TSQLiteHelper create the table; id holds a
        /// 36-character Guid string as the primary key.
        /// </summary>
        static QuickTestResultTable()
        {
            tableName = "quickTestResultTable";
            columsStr = "id, name, sn, category, operator, executeTime";

            string[] columns = 
            {
                "id CHAR(36) PRIMARY KEY NOT NULL",
                "name VARCHAR",
                "sn VARCHAR",
                "category INT(2)",
                "operator VARCHAR",
                "executeTime DATETIME",
                "binaryData BLOB"
            };

            TSQLiteHelper.CreateTable(tableName, columns);
        }


        /// <summary>
        /// With a filter set, for example ChosenCategory = PressureTransmitter, this counts only
        /// the rows whose category is 3.
        /// </summary>
        internal static int GetTotalCount()
        {
            if (ChosenCategory == InstrumentCategory.Group)
            {
                return TSQLiteHelper.GetCount(tableName);
            }
            else
            {
                return TSQLiteHelper.GetCount(tableName, "category", ((int)ChosenCategory).ToString());
            }
        }

        /// <summary>
        /// Returns true when any row has this id. The Guid is formatted into the SQL in the same
        /// ToString form that Add stores.
        /// </summary>
        internal static bool IsGuidExit(Guid id)
        {
            string cmdText = string.Format("SELECT COUNT(*) FROM {0} WHERE id = '{1}'", tableName, id.ToString());

            int count = Convert.ToInt32(SQLiteHelper.ExecuteScalar(TSQLiteHelper.Connection, cmdText));

            return count >= 1;
        }

        /// <summary>
        /// Rebuilds a header from the columns listed in columsStr. The category is cast back from
        /// its stored int. An id that is not a valid Guid string makes the Guid constructor throw.
        /// </summary>
        private static DIQuickTestResultHeader HeaderDataRowParse(DataRow row)
        {
            var guid = new Guid(Convert.ToString(row["id"]));
            var name = Convert.ToString(row["name"]);
            var sn = Convert.ToString(row["sn"]);
            var oper = Convert.ToString(row["operator"]);
            var category = (InstrumentCategory)(Convert.ToInt32(row["category"]));
            var executeTime = Convert.ToDateTime(row["executeTime"]);

            return new DIQuickTestResultHeader(guid, name, sn, category, oper, executeTime);
        }


        /// <summary>
        /// Builds the column-to-value map for Add or Update. With isUpdate false it also includes
        /// id, category and executeTime, with the time written as yyyy-MM-dd HH:mm:ss text. Update
        /// leaves those three columns as stored.
        /// </summary>
        private static Dictionary<string, object> GetKeyValuePairs(
            DIQuickTestResult result,
            bool isUpdate)
        {         
            Dictionary<string, object> dics = new Dictionary<string, object>();

            if (!isUpdate)
            {
                dics.Add("id", result.ID.ToString());
                dics.Add("category", (int)result.Device.Category);
                dics.Add("executeTime", result.ExecuteDateTime.ToString("yyyy-MM-dd HH:mm:ss"));
            }

            dics.Add("name", result.Name);
            dics.Add("sn", result.Device.SN);
            dics.Add("operator", result.Operator);            

            // Serializes the whole result with protobuf into memory; these bytes become the
            // binaryData blob that Load reads back.
            MemoryStream ms = new MemoryStream();
            Serializer.Serialize<DIQuickTestResult>(ms, result);

            dics.Add("binaryData", ms.ToArray());
            ms.Close();
            ms.Dispose();

            return dics;
        }


        /// <summary>
        /// Passes offsetIndex and count to TSQLiteHelper.GetPage, filtered by ChosenCategory in the
        /// same way as GetTotalCount. The list is sized to the returned row count, so an empty page
        /// gives an empty list.
        /// </summary>
        internal static List<DIQuickTestResultHeader> LoadResults(int offsetIndex, int count)
        {
            DataSet ds;

            if (ChosenCategory == InstrumentCategory.Group)
            {
                ds = TSQLiteHelper.GetPage(tableName, columsStr, offsetIndex, count);
            }
            else
            {
                ds = TSQLiteHelper.GetPage(tableName, columsStr, "category", ((int)ChosenCategory).ToString(), offsetIndex, count);
            }
            

            var results = new List<DIQuickTestResultHeader>(ds.Tables[0].Rows.Count);

            foreach (DataRow row in ds.Tables[0].Rows)
            {
                results.Add(HeaderDataRowParse(row));
            }

            return results;
        }


        /// <summary>
        /// Returns the full result for an id. It returns null when no row matches, or when
        /// Deserialize throws, because that exception is caught and ignored.
        /// </summary>
        internal static DIQuickTestResult Load(Guid id)
        {
            DIQuickTestResult result = null;

            string text = string.Format("SELECT binaryData FROM {0} where id = '{1}'", tableName, id.ToString());

            using (SQLiteCommand cmd = new SQLiteCommand(text, TSQLiteHelper.Connection))
            {
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        // Column 0 is the binaryData blob. The stream is closed below whether or
                        // not deserialization succeeded.
                        Stream stream = TSQLiteHelper.GetStream(reader, 0);

                        Type type = typeof(DIQuickTestResult);

                        if (type != null)
                        {
                            try
                            {
                                result = Serializer.Deserialize(type, stream) as DIQuickTestResult;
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

            return result;
        }


        /// <summary>
        /// Inserts a row with every column; a result whose ID is already stored collides with the
        /// primary key, and IsGuidExit can check for this first.
        /// </summary>
        internal static void Add(DIQuickTestResult result)
        {
            TSQLiteHelper.Add(tableName, GetKeyValuePairs(result, false));
        }


        /// <summary>
        /// Matches the row by result.ID. Category and executeTime keep their stored values even if
        /// the result's device or time has changed.
        /// </summary>
        internal static void Update(DIQuickTestResult result)
        {
            Dictionary<string, object> conditions = new Dictionary<string, object>();
            conditions.Add("id", result.ID.ToString());

            TSQLiteHelper.Update(tableName, GetKeyValuePairs(result, true), conditions);
        }


        /// <summary>
        /// Only returns the delete statement for one id; nothing is executed here.
        /// </summary>
        internal static string DeleteCommandText(Guid resultID)
        {
            return string.Format("Delete from {0} where id = '{1}'", tableName, resultID);
        }

        /// <summary>
        /// Builds one delete statement that covers every id in ids.
        /// </summary>
        internal static string DeleteCommandTexts(string[] ids)
        {
            return SQLiteHelper.GetDeleteCommandText(QuickTestResultTable.tableName, "id", ids);
        }

        /// <summary>
        /// Builds a statement that deletes all rows, ignoring ChosenCategory.
        /// </summary>
        internal static string DeleteAllCommandText()
        {
            return SQLiteHelper.GetDeleteAllCommandText(QuickTestResultTable.tableName);
        }

        /// <summary>
        /// Resets the table and then runs VACUUM so SQLite reclaims the freed file space.
        /// </summary>
        public static void FactoryReset()
        {
            TSQLiteHelper.FactoryReset(tableName);
            TSQLiteHelper.Vacuum();
        }
    }
}
