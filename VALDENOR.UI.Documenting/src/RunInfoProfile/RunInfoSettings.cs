/*
 * Holds a single bound value, Repeat, stored per category. The ushort type limits it to 0–65535,
 * and the constructor's argument is the value a new object holds.
 */
using VALDENOR.Core;
using VALDENOR.Documenting.Common;
using SelreFen.IO.Profile;

namespace VALDENOR.UI.Documenting.RunInfoProfile
{
    /// <summary>
    /// 运行信息的默认设置（重复次数），每种仪表一个文件 (Profiles\Task\RunInfo\&lt;类别&gt;.config)。
    /// </summary>
    public class RunInfoSettings : iProfile
    {
        public RunInfoSettings(InstrumentCategory category, ushort repeat)
            : base(string.Format("{0}\\RunInfo\\{1}.config", FilePath.Profiles_Task, category))
        {
            Repeat = repeat;
        }

        [iProfileBinding]
        public ushort Repeat { get; set; }
    }
}
