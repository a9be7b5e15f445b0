/*
 * Static facade that routes result reads, searches and writes to ResultTable and keeps each
 * instrument's bookkeeping in step with them. Reads and searches pass straight through. Add and
 * Delete also load the instrument named by the result's InstrumentID, adjust its ResultCount and
 * the per-operator tallies in SearchKey.OperatorDic, and save it back with
 * InstrumentTableManager.Update. Deletes build SQL text from ResultTable and run it through
 * TSQLiteHelper.ExcuteCommand, while adds go through ResultTable.Add; in each case the result
 * table is changed before the instrument record.
 */
using System;
using System.Collections.Generic;

using System.Data.SQLite;

using VALDENOR.Documenting.Helper;
using VALDENOR.Documenting.DataInterface;
using VALDENOR.Documenting.Search;
using VALDENOR.Documenting.DataInterface.Base;
using VALDENOR.Documenting.DataInterface.Instruments;

using SelreFen.Conversion;

namespace VALDENOR.Documenting.DataAccess
{
    /* 本类用于处理T_Result表和T_InstrumentResult表的数据。
     */
    public class ResultTableManager
    {
        /// <summary>
        /// 返回存储表中现有结果的总数
        /// </summary>
        public static Int32 GetResultCount()
        {
            return ResultTable.GetTotalCount();
        }

        /// <summary>
        /// 返回指定仪表产生的结果数
        /// </summary>
        public static Int32 GetResultCountByInstrument(Guid instrumentID)
        {
            return ResultTable.GetResultCountByInstrument(instrumentID);
        }
        
        /// <summary>
        /// 判断指定ID的结果是否在数据库中存在
        /// </summary>
        public static Boolean IsGuidExist(Guid id)
        {
            return ResultTable.IsGuidExit(id);
        }

        /// <summary>
        /// 在数据库中加载指定ID的信息，并返回
        /// 需要加载每个点的详细数据
        /// </summary>
        public static DITResultInfo Load(Guid id)
        {
            return ResultTable.Load(id);
        }

        /// <summary>
        /// Returns DITRsultInfoHeader entries rather than the full DITResultInfo that Load returns.
        /// </summary>
        public static List<DITRsultInfoHeader> LoadResultsByTaskID(Guid taskID)
        {
            return ResultTable.LoadResultsByTaskID(taskID);
        }

        /// <summary>
        /// Paged overload: start and count are handed unchanged to ResultTable, which decides how
        /// they map to rows.
        /// </summary>
        public static List<DITRsultInfoHeader> LoadResultsByTaskID(Guid taskID, Int32 start, Int32 count)
        {
            return ResultTable.LoadResultsByTaskID(taskID, start, count);
        }
        
        /// <summary>
        /// 在存储表中添加校准结果记录。
        /// 该添加操作也会修改T_Instrument表。记录了仪表的操作员次数信息
        /// 该条记录不会再修改。
        /// </summary>
        public static void Add(DITResultInfo result)
        {
            ResultTable.Add(result);

            // The instrument is looked up only after the result is stored; if it is not found the
            // result stays stored and no counters change.
            DIInstrument instrument = InstrumentTableManager.Load(result.InstrumentID);
            if (instrument != null)
            {
                instrument.ResultCount ++;

                if (!String.IsNullOrEmpty(result.Operator))
                {
                    // The operator dictionary can be null here, as the check shows, so it is
                    // created on first use before the tally is touched.
                    if (instrument.SearchKey.OperatorDic == null)
                        instrument.SearchKey.OperatorDic = new Dictionary<string, int>();

                    // 如果已经存在此操作员的记录，则操作员次数 +1.如果没有，则增加一条记录，设置次数为1
                    if (instrument.SearchKey.OperatorDic.ContainsKey(result.Operator))
                        instrument.SearchKey.OperatorDic[result.Operator]++;
                    else
                        instrument.SearchKey.OperatorDic.Add(result.Operator, 1);
                }

                // Saving the whole instrument persists both ResultCount and the operator tally;
                // without this call the in-memory changes would be lost.
                InstrumentTableManager.Update(instrument);
            }
        }

        /// <summary>
        /// 更新一条结果记录。
        /// 仅对操作员和备注可编辑
        /// </summary>
        public static void Update(DITResultInfo result)
        {
            ResultTable.Update(result);
        }

        /// <summary>
        /// 根据ID删除指定记录
        /// </summary>
        public static void Delete(Guid id)
        {
            // The full result is loaded first because the overload below needs its InstrumentID
            // and Operator to undo the counters; an unknown id does nothing.
            DITResultInfo result = Load(id);
            if (result != null)
                Delete(result);
        }

        /// <summary>
        /// 在数据库中删除一条结果记录。
        /// 本函数会修改T_Instrument表，设置操作员次数信息
        /// </summary>
        public static void Delete(VALDENOR.Documenting.DataInterface.Base.DITResultInfo result)
        {
            // Commands go in a list so TSQLiteHelper.ExcuteCommand can run them as a batch; here
            // the batch holds only the one delete.
            List<String> commands = new List<string>();

            // 删除结果本身
            commands.Add(ResultTable.DeleteCommandText(result.ID));

            VALDENOR.Documenting.Helper.TSQLiteHelper.ExcuteCommand(commands);

            // 更改仪表的信息
            DIInstrument instrument = VALDENOR.Documenting.DataAccess.InstrumentTableManager.Load(result.InstrumentID);

            if (instrument != null)
            {
                instrument.ResultCount--;

                if (!String.IsNullOrEmpty(result.Operator))
                {
                    if (instrument.SearchKey.OperatorDic != null
                        && instrument.SearchKey.OperatorDic.Keys != null
                        && instrument.SearchKey.OperatorDic.Keys.Count > 0)
                    {
                        if (instrument.SearchKey.OperatorDic.ContainsKey(result.Operator))
                        {
                            // The tally mirrors Add: a count of 2 for operator A becomes 1, while
                            // a count of 1 removes the key, so no zero entries are left behind. An
                            // operator missing from the dictionary is ignored.
                            if (instrument.SearchKey.OperatorDic[result.Operator] > 1)
                                instrument.SearchKey.OperatorDic[result.Operator]--;
                            else
                                instrument.SearchKey.OperatorDic.Remove(result.Operator);
                        }
                    }
                }

                InstrumentTableManager.Update(instrument);
            }
        }

        public static void DeleteTaskResults(Guid taskID)
        {
            List<String> commands = new List<String>();
            commands.Add(ResultTable.DeleteTaskResultsCommandText(taskID));

            VALDENOR.Documenting.Helper.TSQLiteHelper.ExcuteCommand(commands);

            // 更改仪表的信息
            DIInstrument instrument = InstrumentTableManager.Load(taskID);
            // Here the instrument record is loaded with taskID itself, and its counters are
            // cleared outright instead of being decremented per result.
            if (instrument != null)
            {
                instrument.ResultCount = 0;
                instrument.SearchKey.OperatorDic = null;
                InstrumentTableManager.Update(instrument);
            }
        }

        public static void DeleteAll()
        {
            List<String> commands = new List<String>();
            commands.Add(ResultTable.DeleteAllCommandText());

            VALDENOR.Documenting.Helper.TSQLiteHelper.ExcuteCommand(commands);

            // The instrument side is handled by a single InstrumentTable call rather than by
            // loading and updating each instrument.
            InstrumentTable.ResetResultCountSearchKey();
        }

        public static Int32 GetSCPISearchCount(SCPIResultSearchCondition condication)
        {
            return ResultTable.GetSCPISearchCount(condication);
        }

        /// <summary>
        /// Pairs with GetSCPISearchCount: the same condition gives the total there, while offset
        /// and count here select one page of headers.
        /// </summary>
        public static List<DITRsultInfoHeader> GetSCPISearchResults(SCPIResultSearchCondition condication, Int32 offset, Int32 count)
        {
            return ResultTable.GetSCPISearchResults(condication, offset, count);
        }

        public static DITResultInfo[] LoadResults(String[] ids)
        {
            return ResultTable.LoadResults(ids);
        }


        public static DITResultInfo LoadInstrumentResult(byte[] data)
        {
            return ResultTable.LoadInstrumentResult(data);
        }
    }
}
