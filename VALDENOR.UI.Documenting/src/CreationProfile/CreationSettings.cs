/*
 * Ten iProfileBinding properties carry the creation defaults. The path is built from
 * FilePath.Profiles_Task and the category's ToString, so two settings objects of the same category
 * point at the same file.
 */
using VALDENOR.Core;
using VALDENOR.Documenting.Common;
using SelreFen.IO.Profile;

namespace VALDENOR.UI.Documenting.CreationProfile
{
    /// <summary>
    /// 创建仪表时的默认设置：名称、输入/输出量程及传递函数，每种仪表一个文件
    /// (Profiles\Task\Creation\&lt;类别&gt;.config)，由 Load/Save 读写带 iProfileBinding 的属性。
    /// </summary>
    public class CreationSettings : iProfile
    {
        /// <summary>
        /// Each argument fills its like-named property after the base constructor has received the
        /// path. These are the values a fresh object holds.
        /// </summary>
        public CreationSettings(InstrumentCategory category, string name, double inputLRV, double inputURV, int inputDigits, int inputUnitId,
            double outputLRV, double outputURV, int outputDigits, int outputUnitId, int transferFunctionCode)
            : base(string.Format("{0}\\Creation\\{1}.config", FilePath.Profiles_Task, category))
        {
            Name = name;
            InputLRV = inputLRV;
            InputURV = inputURV;
            InputDigits = inputDigits;
            InputUnitId = inputUnitId;
            OutputLRV = outputLRV;
            OutputURV = outputURV;
            OutputDigits = outputDigits;
            OutputUnitId = outputUnitId;
            TransferFunctionCode = transferFunctionCode;
        }

        [iProfileBinding]
        public string Name { get; set; }

        [iProfileBinding]
        public double InputLRV { get; set; }

        [iProfileBinding]
        public double InputURV { get; set; }

        [iProfileBinding]
        public int InputDigits { get; set; }

        [iProfileBinding]
        public int InputUnitId { get; set; }

        [iProfileBinding]
        public double OutputLRV { get; set; }

        [iProfileBinding]
        public double OutputURV { get; set; }

        [iProfileBinding]
        public int OutputDigits { get; set; }

        [iProfileBinding]
        public int OutputUnitId { get; set; }

        [iProfileBinding]
        public int TransferFunctionCode { get; set; }
    }
}
