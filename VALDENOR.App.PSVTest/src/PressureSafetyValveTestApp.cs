/*
 * Connects the PSV test to the host both as a menu application and as a data view over saved
 * results. Open copies VALDENORHost.DLEnable into a static flag and then shows, modally, either a
 * ResultMgrForm built with false or a ConfigrationForm. The IDataView members work on result files
 * in the directories given by ResultMgrForm.HeaderPath, DataPath and ImagePath. They count and
 * read header files, show a ResultMgrForm built with true, and delete a result's csv, header and
 * png files by their shared base name.
 */
using VALDENOR.App.Base;
using VALDENOR.Core.DataManager;
using VALDENOR.Core.Settings;
using VALDENOR.Resources;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.OS;
using SelreFen.Conversion;

namespace VALDENOR.App.PSVTest
{
    public class PressureSafetyValveTestApp : ApplicationBase, IDataView
    {
        private int _index = 0;
        /// <summary>
        /// Set only in Open and false until Open first runs; it is internal and static, so other
        /// code in this assembly can read the choice Open made.
        /// </summary>
        internal static bool IsDataStorageEnable { get; private set; }
        public override string AppName
        {
            get { return StringsManager.GetString("PSVTest"); }
        }
        public override System.Drawing.Image AppImage
        {
            get { return ImagesManager.Menu.PSV; }
        }
        public override System.Drawing.Image AppActiveImage
        {
            get { return ImagesManager.Menu.PSVActive; }
        }
        public override void Open()
        {
            IsDataStorageEnable = VALDENORHost.DLEnable;
            if (IsDataStorageEnable)
            {
                using (ResultMgrForm frm = new ResultMgrForm(false))
                {
                    frm.ShowDialog();
                }
            }
            else
            {
                using (ConfigrationForm frm = new ConfigrationForm())
                {
                    frm.ShowDialog();
                }
            }
        }
        public override void FactoryRestore(SelreFen.Application.Core.Roles role)
        {

        }

        #region IDataView
        public bool DMVisible
        {
            get { return true; }
        }

        public string DMName
        {
            get { return StringsManager.GetString("PSVTest"); }
        }

        public System.Drawing.Image DMImage
        {
            get { return ImagesManager.Setup.FileIcon; }
        }
        public System.Drawing.Image DMActiveImage
        {
            get { return ImagesManager.Setup.FileIcon; }
        }
        public int DM_Max
        {
            get { return ResultMgrForm.Item_Max; }
        }
        public int DMIndex
        {
            get { return _index; }
            set { _index = value; }
        }

        public void DMShow()
        {
            using (ResultMgrForm frm = new ResultMgrForm(true))
            {
                frm.ShowDialog();
            }
        }
        /// <summary>
        /// Counts every file in the header directory, whatever its extension;
        /// DirectoryInfo.GetFiles throws if that directory does not exist.
        /// </summary>
        public int GetResultCount()
        {
            DirectoryInfo info = new DirectoryInfo(ResultMgrForm.HeaderPath);
            FileInfo[] fi = info.GetFiles();
            return fi.Length;
        }
        /// <summary>
        /// Returns the full text of up to count header files, starting at zero-based position start
        /// in GetFiles order. It returns null only when start is greater than the file count; when
        /// start equals the count, the list is empty. Example: with 5 files, start 3 and count 4
        /// read files 3 and 4 and return two strings.
        /// </summary>
        public List<string> GetResultInfos(int start, int count)
        {
            int sidx = start;
            int maxc = GetResultCount();
            if (start > maxc)
                return null;

            List<string> strs = new List<string>();
            DirectoryInfo info = new DirectoryInfo(ResultMgrForm.HeaderPath);
            FileInfo[] fi = info.GetFiles();
            string s = string.Empty;
            // The loop always runs count times, but once sidx reaches maxc it adds nothing more,
            // so the list can be shorter than count.
            for (; count > 0; count--)
            {
                if (sidx < maxc)
                {
                    FileInfo fii = fi[sidx];
                    sidx++;
                    StreamReader objReader = new StreamReader(fii.FullName);
                    strs.Add(objReader.ReadToEnd());
                    objReader.Close();
                }
            }
            return strs;
        }
        /// <summary>
        /// Builds the three paths from the same name and deletes only the files that exist, so it
        /// returns true even when none of them was there.
        /// </summary>
        public bool DeleteResult(string name)
        {
            string resultPath = ResultMgrForm.DataPath + "\\" + name + ".csv";
            string headerPath = ResultMgrForm.HeaderPath + "\\" + name + ".header";
            string imagePath = ResultMgrForm.ImagePath + "\\" + name + ".png";

            if (File.Exists(resultPath))
                File.Delete(resultPath);
            if (File.Exists(headerPath))
                File.Delete(headerPath);
            if (File.Exists(imagePath))
                File.Delete(imagePath);

            return true;
        }
        #endregion
    }
}
