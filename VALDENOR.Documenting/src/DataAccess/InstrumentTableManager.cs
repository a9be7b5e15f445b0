/*
 * Static entry point for instrument task records. Most methods pass straight through to
 * InstrumentTable. Add, UpdateGroupID and Delete also keep each group's ChildTaskCount in step
 * through GroupTableManager, and deletes also remove the task's results through
 * ResultTableManager. Guid.Empty as a group ID means the task is in no group, and then no group
 * record is loaded or saved. Each table change is a separate call made in the order written.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using SysXFerFunction = VALDENOR.Module.Functions;
using SysUnit=SelreFen.Application.Core;

using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.Base;
using VALDENOR.Documenting.DataInterface;
using VALDENOR.Documenting.DataInterface.XFerFunction;
using VALDENOR.Documenting.Error;
using VALDENOR.Documenting.DataInterface.Base;
using VALDENOR.Documenting.DataInterface.Error;
using VALDENOR.Documenting.Helper;
using VALDENOR.Documenting.Instruments;
using VALDENOR.Documenting.Search;
using VALDENOR.Documenting.DataInterface.Instruments;
using VALDENOR.Module.Common;

namespace VALDENOR.Documenting.DataAccess
{
    public class InstrumentTableManager
    {
        #region Base Task operations

        /// <summary>
        /// 获得表中记录总数
        /// </summary>
        public static Int32 GetInstrumentCount()
        {
            return InstrumentTable.GetTotalCount();
        }

        public static Int32 GetInstrumentCountByGroupID(Guid groupID)
        {
            return InstrumentTable.GetInstrumentCountByGroup(groupID);
        }

        public static TGroup GetGroup(Guid id)
        {
            return InstrumentTable.GetGroup(id);
        }

        public static bool IsGuidExist(Guid id)
        {
            return InstrumentTable.IsGuidExit(id);
        }

        /// <summary>
        /// 加载特定任务
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static DIInstrument Load(Guid id)
        {
            return InstrumentTable.Load(id);
        }

        /// <summary>
        /// Group-filtered variant of the ranged LoadTasks; the overload below without start and
        /// offset loads the group's whole list.
        /// </summary>
        public static List<DITTaskHeader> LoadTasks(Guid groupID, Int32 start, Int32 offset)
        {
            return InstrumentTable.LoadTasksByGroupID(groupID, start, offset);
        }

        public static List<DITTaskHeader> LoadTasks(Guid groupID)
        {
            return InstrumentTable.LoadTasksByGroupID(groupID);
        }

        /// <summary>
        /// 加载特定范围内任务
        /// </summary>
        /// <param name="start"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static List<DITTaskHeader> LoadTasks(Int32 start, Int32 offset)
        {
            return InstrumentTable.LoadTasks(start, offset);
        }

        /// <summary>
        /// 添加仪表记录
        /// </summary>
        /// <param name="instrument"></param>
        public static void Add(DIInstrument instrument)
        {
            #region Add task
            InstrumentTable.Add(instrument);
            #endregion

            #region Update group
            // Loads the group, raises ChildTaskCount by one (for example 4 becomes 5), refreshes
            // UpdateTime and saves it back.
            if (instrument.GroupID != Guid.Empty)
            {
                TGroup group = GroupTableManager.Load(instrument.GroupID);
                group.ChildTaskCount += 1;
                group.UpdateTime = DateTime.Now;
                GroupTableManager.Update(group);
            }
            #endregion
        }

        public static void Update(DIInstrument instrument)
        {
            InstrumentTable.Update(instrument);
        }

        /// <summary>
        /// Moves a task between groups. Only the instrument's group column is rewritten; the old
        /// group's count drops by one and the new group's count rises by one. Moving from A to B
        /// with 3 and 7 tasks gives 2 and 8. Moving from no group (Guid.Empty) to B only raises B.
        /// Passing the same non-empty ID twice leaves that count unchanged but refreshes its
        /// UpdateTime.
        /// </summary>
        public static void UpdateGroupID(Guid deviceID, Guid oldGroupID, Guid newGroupID)
        {
            InstrumentTable.UpdateGroupID(deviceID, newGroupID);

            if (oldGroupID != Guid.Empty)
            {
                TGroup oldGroup = GroupTableManager.Load(oldGroupID);
                oldGroup.ChildTaskCount -= 1;
                oldGroup.UpdateTime = DateTime.Now;
                GroupTableManager.Update(oldGroup);
            }

            if (newGroupID != Guid.Empty)
            {
                TGroup newGroup = GroupTableManager.Load(newGroupID);
                newGroup.ChildTaskCount += 1;
                newGroup.UpdateTime = DateTime.Now;
                GroupTableManager.Update(newGroup);
            }
        }

        public static void ResetResultCountSearchKey()
        {
            InstrumentTable.ResetResultCountSearchKey();
        }

        /// <summary>
        /// 删除仪表
        /// </summary>
        /// <param name="id"></param>
        public static void Delete(Guid id)
        {
            // Loads the instrument first, because the overload below needs its GroupID. An unknown
            // ID loads null and nothing is deleted.
            DIInstrument instrument = Load(id);
            if (instrument != null)
                Delete(instrument);
        }

        /// <summary>
        /// 删除仪表及仪表下的所有结果。
        /// </summary>
        /// <param name="instrument"></param>
        public static void Delete(DIInstrument instrument)
        {
            // Deletion runs in three steps: the delete SQL for the instrument row through
            // TSQLiteHelper, then the group count decrement, then removal of all results stored
            // under the instrument's ID.
            List<String> sqlList = new List<string>();

            sqlList.Add(InstrumentTable.DeleteCommandText(instrument.ID));

            int i = TSQLiteHelper.ExcuteCommand(sqlList);

            if (instrument.GroupID != Guid.Empty)
            {
                TGroup group = GroupTableManager.Load(instrument.GroupID);
                group.ChildTaskCount -= 1;
                group.UpdateTime = DateTime.Now;
                GroupTableManager.Update(group);
            }

            ResultTableManager.DeleteTaskResults(instrument.ID);
        }

        /// <summary>
        /// Clears the whole instrument table with one SQL command. Every group's child-task count
        /// is then reset to match an empty table, and all results are deleted.
        /// </summary>
        public static void DeleteAll()
        {
            List<string> sqltextList = new List<string>();

            sqltextList.Add(InstrumentTable.DeleteAllCommandText());

            int count = TSQLiteHelper.ExcuteCommand(sqltextList);

            GroupTableManager.ResetChildTaskCount();

            ResultTableManager.DeleteAll();
        }
        #endregion

        #region search operation
        public static int GetSCPISearchCount(SCPITaskSearchCondition condication)
        {
            return InstrumentTable.GetSCPISearchCount(condication);
        }

        public static List<DITTaskHeader> GetSCPISearchTasks(SCPITaskSearchCondition condication, int offset, int count)
        {
            return InstrumentTable.GetSCPISearchTasks(condication, offset, count);
        }

        /// <summary>
        /// Unlike the other LoadTasks overloads, this one returns full DIInstrument objects for the
        /// given ID strings, not task headers.
        /// </summary>
        public static DIInstrument[] LoadTasks(String[] ids)
        {
            return InstrumentTable.LoadTasks(ids);
        }

        /// <summary>
        /// Hands the class name and serialized bytes to InstrumentTable, which builds the matching
        /// instrument object.
        /// </summary>
        public static DIInstrument LoadInstrument(string className, byte[] data)
        {
            return InstrumentTable.LoadInstrument(className,data);
        }

        /// <summary>
        /// The SearchCondition search pages with offset and count; GetSearchCount gives the total
        /// for the same condition.
        /// </summary>
        public static List<DITTaskHeader> Search(SearchCondition s, int offset, int count)
        {
            return InstrumentTable.Search(s, offset, count);
        }

        public static int GetSearchCount(SearchCondition s)
        {
            return InstrumentTable.GetSearchCount(s);
        }
        #endregion
    }
}
