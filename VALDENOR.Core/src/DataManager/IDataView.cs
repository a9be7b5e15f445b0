using System.Collections.Generic;
using System.Drawing;

namespace VALDENOR.Core.DataManager
{
    /// <summary>
    /// 一类保存的数据（任务结果、记录、截屏、检漏和安全阀测试结果）在数据管理中的视图。
    /// </summary>
    public interface IDataView
    {
        bool DMVisible { get; }
        string DMName { get; }
        Image DMImage { get; }
        Image DMActiveImage { get; }

        /// <summary>
        /// 最多保存的条数。
        /// </summary>
        int DM_Max { get; }
        int DMIndex { get; set; }

        /// <summary>
        /// 打开这类数据的管理界面。
        /// </summary>
        void DMShow();

        int GetResultCount();

        /// <summary>
        /// 从 start 起最多 count 条结果的描述（JSON 等文本）。
        /// </summary>
        List<string> GetResultInfos(int start, int count);

        bool DeleteResult(string name);
    }
}
