/*
 * Serves groups, and pages that mix groups and instruments, through static methods over the
 * GroupTable and InstrumentTableManager stores. Reads and single-row writes go straight to
 * GroupTable. Add and Delete also update the parent's ChildGroupCount, so the stored count follows
 * inserts and removals made through this class. Delete runs inside a SQLite transaction on the
 * shared TSQLiteHelper connection: it removes a group's tasks first, then its subgroups by
 * recursion, then the group itself. LoadDocumentItems and LoadSearchDocumentItems treat a group's
 * children as one list, groups first and instruments after, and split a requested window between
 * the two sources.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using VALDENOR.Documenting.DataInterface;
using VALDENOR.Documenting.Helper;
using System.Data.OleDb;
using VALDENOR.Documenting.Search;

namespace VALDENOR.Documenting.DataAccess
{
    public class GroupTableManager
    {
        #region Method

        /// <summary>
        /// 获取所有群组的数量
        /// </summary>
        /// <returns></returns>
        public static int GetGroupCount()
        {
            return GroupTable.GetTotalCount();

        }

        /// <summary>
        /// 根据父群组ID获取群组的数量
        /// </summary>
        /// <param name="parentID"></param>
        /// <returns></returns>
        public static int GetGroupCountByParentID(Guid parentID)
        {
            return GroupTable.GetCountByParentID(parentID);
        }

        /// <summary>
        /// 判断群组是否存在
        /// </summary>
        /// <param name="groupID"></param>
        /// <returns></returns>
        public static bool IsGroupExist(Guid groupID)
        {
            // Returns what GroupTable.IsGuidExit reports for the given ID.
            return GroupTable.IsGuidExit(groupID);
        }

        #endregion

        #region Load

        /// <summary>
        /// 根据ID加载群组
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public static TGroup Load(Guid groupId)
        {
            TGroup tGroup = GroupTable.LoadGroup(groupId);

            return tGroup;
        }

        /// <summary>
        /// 根据父节点ID加载群组
        /// </summary>
        /// <param name="parentID"></param>
        /// <param name="start"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static List<TGroup> LoadGroups(Guid parentID, int start, int count)
        {
            List<TGroup> groups = new List<TGroup>();
            // Copies the rows into a new list, so later changes to the result do not touch the
            // sequence GroupTable returned.
            groups.AddRange(GroupTable.LoadGroups(parentID, start, count));
            return groups;
        }


        /// <summary>
        /// 加载群组
        /// </summary>
        /// <param name="start"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static List<TGroup> LoadGroups(int start, int count)
        {
            List<TGroup> groups = new List<TGroup>();
            groups.AddRange(GroupTable.LoadGroups(start, count));
            return groups;
        }

        #endregion

        #region Add/Update/Delete

        /// <summary>
        /// 添加群组
        /// </summary>
        /// <param name="group"></param>
        public static void Add(TGroup group)
        {
            // The group row is inserted first. For a group with a parent, the parent is then
            // reloaded, its child counter is raised and its update time is stamped. An empty
            // ParentGroupID marks a top-level group, which has no counter to adjust.
            GroupTable.Add(group);
            if (group.ParentGroupID != Guid.Empty)
            {
                TGroup parentGroup = Load(group.ParentGroupID);
                parentGroup.ChildGroupCount++;
                parentGroup.UpdateTime = DateTime.Now;
                Update(parentGroup);
            }
        }

        /// <summary>
        /// 更新群组
        /// </summary>
        /// <param name="group"></param>
        public static void Update(TGroup group)
        {
            GroupTable.Update(group);
        }

        /// <summary>
        /// 重置群组所有子任务的数量
        /// </summary>
        public static void ResetChildTaskCount()
        {
            GroupTable.ResetTaskCount();
        }

        /// <summary>
        /// 删除群组，同时删除子群组和子任务
        /// </summary>
        /// <param name="groupID"></param>
        public static void Delete(Guid groupID)
        {

            // Everything below commits or rolls back as one unit on the shared connection. Each
            // recursive call for a subgroup begins its own transaction on that same connection.
            using (SQLiteTransaction trans = TSQLiteHelper.Connection.BeginTransaction())
            {
                SQLiteCommand cmd = new SQLiteCommand(TSQLiteHelper.Connection);
                cmd.Transaction = trans;

                try
                {
                    // Children go before the group itself: first the instrument tasks filed under
                    // this group, then each subgroup. Each subgroup is removed by a full recursive
                    // Delete, which clears its own descendants the same way.
                    List<DITTaskHeader> tasks = InstrumentTableManager.LoadTasks(groupID);
                    foreach (DITTaskHeader task in tasks)
                    {
                        InstrumentTableManager.Delete(task.ID);
                    }

                    List<TGroup> groups = GroupTable.LoadGroupsByParentID(groupID);
                    foreach (TGroup group in groups)
                    {
                        Delete(group.ID);
                    }

                    // The group is read before its row is deleted, so its ParentGroupID is still
                    // available for decrementing the parent's child count.
                    TGroup parentGroup = Load(groupID);
                    if (parentGroup.ParentGroupID != Guid.Empty)
                    {
                        TGroup parent = Load(parentGroup.ParentGroupID);
                        parent.ChildGroupCount--;
                        parent.UpdateTime = DateTime.Now;
                        Update(parent);
                    }
                    GroupTable.Delete(groupID);
                    trans.Commit();
                }
                catch
                {
                    // Any exception is rolled back and passed on to the caller.
                    trans.Rollback();
                    throw;
                }

            }
        }

        #endregion

        #region Method

        /// <summary>
        /// 加载群组或者仪器
        /// </summary>
        /// <param name="groupID"></param>
        /// <param name="start"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static List<IDocumentItem> LoadDocumentItems(Guid groupID, int start, int count)
        {
            // Positions 0 to groupCount-1 are the child groups and the next instrumentCount
            // positions are the instruments. The window [start, start+count) is cut against that
            // layout. Example: 5 groups, 10 instruments, start 3, count 4 gives end 7, which falls
            // in the final branch: groups at offsets 3 and 4, then instruments at offsets 0 and 1.
            List<IDocumentItem> documentItems = new List<IDocumentItem>();

            //计算出群组、仪器的数量
            int groupCount = GetGroupCountByParentID(groupID);
            int instrumentCount = InstrumentTableManager.GetInstrumentCountByGroupID(groupID);

            //如果起始位置超过了所有群组和仪器的数量,返回空
            if (start >= groupCount + instrumentCount)
            {
                // A start at or past the combined total yields an empty list rather than a query.
                return documentItems;
            }

            //计算结束位置
            int end = start + count;

            //如果所需要的记录在群组表里
            if (end <= groupCount)
            {
                // The whole window lies inside the groups, so start and count go to the group
                // query unchanged.
                documentItems.AddRange(LoadGroups(groupID, start, count).ConvertAll<IDocumentItem>(x => x));
            }
            //如果所需要的记录的在群组表和仪器表里
            else if (end > groupCount + instrumentCount)
            {
                //如果起始位置在群组表之内
                if (start < groupCount)
                {
                    // The window starts among the groups and runs past the end, so it takes every
                    // group from start onward and every instrument.
                    documentItems.AddRange(LoadGroups(groupID, start, groupCount - start).ConvertAll<IDocumentItem>(x => x));
                    //从仪器表中取数量为
                    documentItems.AddRange(InstrumentTableManager.LoadTasks(groupID, 0, instrumentCount).ConvertAll<IDocumentItem>(x => x));
                }
                //如果起始位置在仪器表之内
                else
                {
                    documentItems.AddRange(InstrumentTableManager.LoadTasks(groupID, start - groupCount, instrumentCount + groupCount - start).ConvertAll<IDocumentItem>(x => x));
                }
            }
            //如果所需要的记录在仪器表里
            else
            {
                //如果起始位置在群组表之内
                if (start < groupCount)
                {
                    // The window starts among the groups and ends among the instruments. It takes
                    // the remaining groups, then the first end-groupCount instruments.
                    documentItems.AddRange(LoadGroups(groupID, start, groupCount - start).ConvertAll<IDocumentItem>(x => x));
                    //从仪器表中取数量为
                    documentItems.AddRange(InstrumentTableManager.LoadTasks(groupID, 0, end - groupCount).ConvertAll<IDocumentItem>(x => x));
                }
                //如果起始位置在仪器表之内
                else
                {
                    // The window lies wholly among the instruments, so it is shifted left by
                    // groupCount to become an offset into the instrument list.
                    documentItems.AddRange(InstrumentTableManager.LoadTasks(groupID, start - groupCount, end - start).ConvertAll<IDocumentItem>(x => x));
                }

            }

            return documentItems;
        }

        /// <summary>
        /// 搜索文档项并加载
        /// </summary>
        /// <param name="s"></param>
        /// <param name="start"></param>
        /// <param name="count"></param>
        /// <param name="isSearchGroup"></param>
        /// <returns></returns>
        public static List<IDocumentItem> LoadSearchDocumentItems(SearchCondition s, int start, int count, bool isSearchGroup)
        {
            List<IDocumentItem> documentItems = new List<IDocumentItem>();

            // When isSearchGroup is false, groupCount is 0, so no group search runs and start is
            // used directly as the offset into the instrument results. The window is then split
            // exactly as in LoadDocumentItems.
            int groupCount = isSearchGroup ? GetSearchGroupCount(s) : 0;
            int instrumentCount = InstrumentTableManager.GetSearchCount(s);

            if (start >= groupCount + instrumentCount)
                return documentItems;

            int end = start + count;
            if (end <= groupCount)
            {
                documentItems.AddRange(SearchGroup(s, start, count).ConvertAll<IDocumentItem>(x => x));
                // The early return keeps this case out of the branches below, which all assume the
                // window reaches the instrument results.
                return documentItems;
            }

            if (end > groupCount + instrumentCount)
            {
                if (start < groupCount)
                {
                    documentItems.AddRange(SearchGroup(s, start, groupCount - start).ConvertAll<IDocumentItem>(x => x));
                    documentItems.AddRange(InstrumentTableManager.Search(s, 0, instrumentCount).ConvertAll<IDocumentItem>(x => x));
                }
                else
                {
                    documentItems.AddRange(InstrumentTableManager.Search(s, start - groupCount, instrumentCount + groupCount - start).ConvertAll<IDocumentItem>(x => x));
                }
            }
            else
            {
                if (start < groupCount)
                {
                    documentItems.AddRange(SearchGroup(s, start, groupCount - start).ConvertAll<IDocumentItem>(x => x));
                    documentItems.AddRange(InstrumentTableManager.Search(s, 0, end - groupCount).ConvertAll<IDocumentItem>(x => x));
                }
                else
                {
                    documentItems.AddRange(InstrumentTableManager.Search(s, start - groupCount, end - start).ConvertAll<IDocumentItem>(x => x));
                }
            }

            return documentItems;
        }

        /// <summary>
        /// 根据搜索条件搜索群组
        /// </summary>
        /// <param name="s"></param>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static List<TGroup> SearchGroup(SearchCondition s, int offset, int count)
        {
            return GroupTable.Search(s, offset, count);
        }

        /// <summary>
        /// 根据搜索条件计算群组的数量
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static int GetSearchGroupCount(SearchCondition s)
        {
            return GroupTable.GetSearchCount(s);
        }

        #endregion
    }
}
