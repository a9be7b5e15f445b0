/*
 * Plugs the leak test into the application shell and the data manager. Open reads the host's
 * data-logging flag into IsDataStorageEnable and then shows either the results manager or the
 * configuration form. The IDataView members let the data manager page through result headers and
 * delete a stored result. Header, data and image files sit in three folders named by
 * ResultsMgrForm, and one result uses the same base name in each folder.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using SelreFen.Application.Core;
using SelreFen.OS;
using SelreFen.IO;

using VALDENOR.Resources;
using VALDENOR.Core.DataManager;
using VALDENOR.Module.Pressure;

namespace VALDENOR.App.LeakTest
{
    public class LeakTestApp : VALDENOR.App.Base.ApplicationBase, IDataView
    {
        private int _index = 0;

        public override string AppName => StringsManager.GetString("LeakTest");       

        public override System.Drawing.Image AppImage => ImagesManager.Menu.LeakTest;

        public override System.Drawing.Image AppActiveImage => ImagesManager.Menu.LeakTestActive;

        /// <summary>
        /// Set on every Open and read by LeakTestConfigForm to decide when it closes, so it holds
        /// the setting as it was at the last Open.
        /// </summary>
        internal static bool IsDataStorageEnable { get; private set; }

        public override void Open()
        {
            IsDataStorageEnable = Core.Settings.VALDENORHost.DLEnable;
            if (IsDataStorageEnable)
            {
                // The false argument opens the results manager from the app menu; DMShow passes
                // true when it is opened from the data manager.
                using (ResultsMgrForm f = new ResultsMgrForm(false))
                {
                    f.ShowDialog();
                }
            }
            else
            {
                using (LeakTestConfigForm f = new LeakTestConfigForm())
                {
                    f.ShowDialog();
                }
            }          
        }

        public override void FactoryRestore(Roles role)
        {
            
        }

        public bool DMVisible => true;

        public string DMName => StringsManager.GetString("LeakTest");

        public System.Drawing.Image DMImage => ImagesManager.Setup.FileIcon;

        public System.Drawing.Image DMActiveImage => ImagesManager.Setup.FileIcon;

        public int DM_Max => ResultsMgrForm.Item_Max;

        /// <summary>
        /// The value is only stored here; nothing in this class reads _index apart from this
        /// getter.
        /// </summary>
        public int DMIndex 
        { 
            get => _index; 
            set => _index = value;
        }

        public void DMShow()
        {
            
            using (ResultsMgrForm f = new ResultsMgrForm(true))
            {
                f.ShowDialog();
            }
          
        }

        /// <summary>
        /// Counts every file in the header folder, whatever its extension.
        /// </summary>
        public int GetResultCount()
        {
            DirectoryInfo dInfo = new DirectoryInfo(ResultsMgrForm.HeaderPath);
            FileInfo[] Files = dInfo.GetFiles();
            return Files.Length;
        }

        /// <summary>
        /// Each returned string is the whole text of one header file. With 5 files, start 3 and
        /// count 4 read files 3 and 4, then loop twice more without adding anything, giving two
        /// items. Start 5 gives an empty list and start 6 gives null.
        /// </summary>
        public List<string> GetResultInfos(int start, int count)
        {
            List<string> Result;
            int iStart = start;
            int iCount = GetResultCount();
            if (start > iCount)
                return null;
            
            Result = new List<string>();
            DirectoryInfo dInfo = new DirectoryInfo(ResultsMgrForm.HeaderPath);
            FileInfo[] Files = dInfo.GetFiles();
            string FileName = string.Empty;
            for (; count > 0; count--)
            {
                // This uses continue rather than break, so the loop keeps counting count down to
                // zero after the files run out.
                if (iStart >= iCount) continue;

                FileInfo oneFile = Files[iStart++];
                StreamReader stReader = new StreamReader(oneFile.FullName);
                Result.Add(stReader.ReadToEnd());
                stReader.Close();
            }
           
            return Result;
        }

        /// <summary>
        /// name is the base file name without an extension. Whichever of the three files exist are
        /// removed, and true is returned even when none existed.
        /// </summary>
        public bool DeleteResult(string name)
        {
            string csv = ResultsMgrForm.DataPath + "\\" + name + ".csv";
            string header = ResultsMgrForm.HeaderPath + "\\" + name + ".header";
            string image = ResultsMgrForm.ImagePath + "\\" + name + ".png";
            if (File.Exists(csv))
                File.Delete(csv);
            if (File.Exists(header))
                File.Delete(header);
            if (File.Exists(image))
                File.Delete(image);
            return true;
        }
    }
}
