/*
 * Exposes stored quick-test results to the data manager through IDataView: a visible entry titled
 * from the strings table, shown with a file icon, with a limit of 1000 and an index the host can
 * set. Results are counted, paged as JSON strings and deleted by GUID through
 * QuickTestResultTableManager. DMShow opens the results form modally.
 */
using System;
using System.Collections.Generic;

using System.Text;
using System.Drawing;
using VALDENOR.Resources;
using VALDENOR.Windows.Forms;
using VALDENOR.Core.DataManager;
using VALDENOR.Documenting.DataAccess;
using VALDENOR.Documenting.DataInterface.QuickTest;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using SelreFen.Application.Core;

namespace VALDENOR.UI.QuickTest
{
    public class TaskDataManager : IDataView
    {
        private int _index = 0;
        #region IDataView 成员
        public bool DMVisible
        {
            get { return true; }
        }
        public string DMName
        {
            get
            {
                return StringsManager.GetString("Task_Title");
            }
        }

        public Image DMImage
        {
            get { return ImagesManager.Setup.FileIcon; }
        }

        public Image DMActiveImage
        {
            get { return ImagesManager.Setup.FileIcon; }
        }

        public int DM_Max
        {
            get { return 1000; }
        }

        public int DMIndex
        {
            get
            {
                return _index;
            }
            set
            {
                _index = value;
            }
        }

        public void DMShow()
        {
            // The using block disposes the form once the modal dialog returns.
            using (VALDENOR.UI.QuickTest.Results.ResultsMgrForm rslForm = new VALDENOR.UI.QuickTest.Results.ResultsMgrForm())
            {
                rslForm.ShowDialog();
            }
        }

        public int GetResultCount()
        {
            return QuickTestResultTableManager.GetResultCount();
        }

        public List<string> GetResultInfos(int start, int count)
        {
            int max = GetResultCount();
            // A start past the count yields null, while a start equal to the count still reaches
            // LoadResults.
            if (start > max) return null;
            List<string> infos = new List<string>();

            List<DIQuickTestResultHeader> rslHeaders = QuickTestResultTableManager.LoadResults(start, count);
            string nextCmm = string.Empty;
            for (int i = 0; i < rslHeaders.Count; i++)
            {
                DIQuickTestResultHeader header = rslHeaders[i];
                // Each header is stamped with the current decimal symbol index before serializing,
                // so that index is carried inside the JSON.
                header.DecimalSymbolIndex = CsvFormatEx.DecimalSymbol.AsciiIndex;
                // Dates are written as year-month-dayThour:minute:second, with no fractional
                // seconds and no zone offset.
                infos.Add(JsonConvert.SerializeObject(header,new JsonConverter[]{new IsoDateTimeConverter{DateTimeFormat= "yyyy'-'MM'-'dd'T'HH':'mm':'ss"}}));
            }
            return infos;
        }

        public bool DeleteResult(string GUIName)
        {
            // new Guid throws for a null or malformed string; otherwise the method returns true
            // once Delete returns.
            QuickTestResultTableManager.Delete(new Guid(GUIName));
            return true;
        }
        #endregion
    }
}
