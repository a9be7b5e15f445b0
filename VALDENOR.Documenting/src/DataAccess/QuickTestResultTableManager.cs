/*
 * Static access point for stored quick test results. Counting, existence checks, loading one
 * result, listing a page of headers, adding and updating all go straight to QuickTestResultTable.
 * The three delete methods work differently: they ask that table for SQL text and run it through
 * TSQLiteHelper.ExcuteCommand, so each deletion is a single transaction.
 */
using System;
using VALDENOR.Documenting.DataInterface.QuickTest;
using VALDENOR.Documenting.Helper;
using System.Collections.Generic;

namespace VALDENOR.Documenting.DataAccess
{
    public class QuickTestResultTableManager
    {
        public static int GetResultCount()
        {
            return QuickTestResultTable.GetTotalCount();
        }

        public static bool IsGuidExist(Guid id)
        {
            return QuickTestResultTable.IsGuidExit(id);
        }

        public static DIQuickTestResult Load(Guid id)
        {
            return QuickTestResultTable.Load(id);
        }

        public static List<DIQuickTestResultHeader> LoadResults(int start, int count)
        {
            return QuickTestResultTable.LoadResults(start, count);
        }

        public static void Add(DIQuickTestResult result)
        {
            QuickTestResultTable.Add(result);
        }

        public static void Update(DIQuickTestResult result)
        {
            QuickTestResultTable.Update(result);
        }

        /// <summary>
        /// The one command is wrapped in a list because ExcuteCommand runs a batch in a
        /// transaction. On failure it rolls back and returns 0, so no exception reaches the caller.
        /// </summary>
        public static void Delete(Guid id)
        {
            List<string> cmds = new List<string>();

            cmds.Add(QuickTestResultTable.DeleteCommandText(id));
            int ret = TSQLiteHelper.ExcuteCommand(cmds);
        }

        /// <summary>
        /// All ids go into one command text, so the whole set is removed or none of it is.
        /// </summary>
        public static void DeleteResults(string[] ids)
        {
            List<string> cmds = new List<string>();

            cmds.Add(QuickTestResultTable.DeleteCommandTexts(ids ));
            int ret = TSQLiteHelper.ExcuteCommand(cmds);
        }

        /// <summary>
        /// Clears the table's rows through the same transactional path as the single delete.
        /// </summary>
        public static void DeleteAll()
        {
            List<string> cmds = new List<string>();
            cmds.Add(QuickTestResultTable.DeleteAllCommandText());

            int ret = TSQLiteHelper.ExcuteCommand(cmds);
        }
    }
}
