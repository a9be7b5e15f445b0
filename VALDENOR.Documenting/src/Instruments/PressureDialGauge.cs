/*
 * Models a pressure dial gauge: a pressure instrument whose output range and linear transfer
 * function are both built from its input range, plus a scale division value. It can be built from
 * explicit fields, by copying another gauge, or from a DIPressureDialGauge, and
 * ConvertToDIInstrument goes the other way. ScaleDivision is declared only here, so every one of
 * these paths sets it itself. Static helpers work out how many decimals and total digits to show
 * from a range and a full-scale accuracy percentage.
 */
using System;
using System.Linq;
using System.Data.SQLite;
using VALDENOR.Documenting.Common;
using VALDENOR.Module.Common;
using VALDENOR.Module.Functions;
using VALDENOR.Documenting.Error;
using VALDENOR.Documenting.Base;
using VALDENOR.Documenting.Search;
using SelreFen.Data.SQLite;
using SelreFen.Conversion;
using SelreFen.Application.Core;

namespace VALDENOR.Documenting.Instruments
{
    /// <summary>
    /// 压力表类
    /// </summary>
    public class PressureDialGauge : PressureInstrument
    {
        #region 属性
        public override InstrumentCategory InstrumentCategory
        {
            get
            {
                // The category is fixed by the type, whatever the instance holds.
                return InstrumentCategory.PressureDialGauge;
            }
        }

        private double _scaleDivision = 0;
        /// <summary>
        /// 分度值
        /// </summary>
        public double ScaleDivision
        {
            get { return _scaleDivision; }
            set
            {
                _scaleDivision = value;
            }
        }
        public string ScaleDivisionText
        {
            get
            {
                // Shows up to six decimals and drops trailing zeros, so 0.5 gives "0.5" and 2
                // gives "2".
                return String.Format("{0:0.######}", this.ScaleDivision);
            }
        }
        #endregion
        /// <summary>
        /// 压力表类的构造函数
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="sn">编号</param>
        /// <param name="note">备注</param>
        /// <param name="owner">所有者</param>
        /// <param name="location">存放地点</param>
        /// <param name="model">型号</param>
        /// <param name="creationFlag">创建状态</param>
        /// <param name="input">输入量程，属性，复制，只读，如果存在则直接取出</param>
        /// <param name="error">控制校准，属性，复制，只读，如果存在则直接取出</param>
        /// <param name="testInfo">检定数据，属性，复制，只读，如果存在则直接取出</param>
        /// <param name="groupID"></param>
        /// <param name="resultCount"></param>
        /// <param name="searchKey"></param>
         /// <param name="scaleDivision">分度值</param>
    public PressureDialGauge(string name, string sn, string note, string owner, string location, string model,
            CreationFlag creationFlag, TRange input, TError error, TTestInfo testInfo, Guid groupID = new Guid(),
            int resultCount = 0, TaskFuzzySearchKey searchKey = null, PressureType pType= PressureType.Gauge, double scaleDivision=0)
            : base(name, sn, note, owner, location, model, creationFlag, input, input,
            new TStandardXferFunction(XferFunType.Linear, input,input), error, testInfo, groupID,resultCount,searchKey, pType)
        {
            // The base call passes input as both input and output with a Linear transfer function,
            // so a dial gauge's output range always matches its input.
            this.ScaleDivision = scaleDivision;
        }



        /// <summary>
        /// 复制构造函数
        /// </summary>
        /// <param name="device">被复制对象</param>
        /// <param name="name">名称，复制产生拥有者名，由调用者给出新名称</param>
        /// <param name="sn">编号，复制产生知否拥有者编号，由调用者给出新编号</param>
        public PressureDialGauge(PressureDialGauge device, string name, string sn):base(device,name,sn)
        {
            // The base copy constructor is given only the device, name and serial number, and it
            // has no field for the scale division, so it is copied here.
            ScaleDivision = device.ScaleDivision;
        }
        /// <summary>
        /// 修改属性函数
        /// </summary>
        /// <param name="srcInstrument">赋值参考原件</param>
        public override void Edit(Instrument srcInstrument)
        {
            PressureDialGauge srcDevice = srcInstrument as PressureDialGauge;
            // If the source is not a dial gauge, ScaleDivision is kept as it is, but base.Edit
            // still copies the shared properties.
            if (srcDevice != null)
            {
                this.ScaleDivision = srcDevice.ScaleDivision;
            }
            base.Edit(srcInstrument);
        }

        /// <summary>
        /// 根据过量程和精度计算理想小数位个数
        /// </summary>
        /// <param name="lrv"></param>
        /// <param name="urv"></param>
        /// <param name="fsAccuracy"></param>
        /// <returns></returns>
        public static int CalculateIdealDecimals(double lrv, double urv, double fsAccuracy)
        {
            // Gets the allowed error as span times accuracy percent. For example, lrv 0, urv 1.6
            // and accuracy 1.6 give 0.0256.
            double range = Math.Abs((urv - lrv) * fsAccuracy * 0.01);
            // With a zero span or zero accuracy the loop below would never end, so a fixed 4 is
            // returned.
            if (range == 0) return 4;

            int bits = 0;

            // Each pass shifts one decimal place. 0.0256 becomes 0.256 and then 2.56 after two
            // passes, so 3 is returned. A range that is already 1 or more returns 1.
            while (range < 1)
            {
                range *= 10;
                bits++;
            }

            return bits + 1;
        }

        /// <summary>
        /// 根据过量程和精度计算理想数字位总数
        /// </summary>
        /// <param name="lrv"></param>
        /// <param name="urv"></param>
        /// <param name="fsAccuracy"></param>
        /// <returns></returns>
        public static int CalculateIdealDigits(double lrv, double urv, double fsAccuracy)
        {
            int decimalBits = CalculateIdealDecimals(lrv, urv, fsAccuracy);

            // Adds TextConverter.Integerbits of the larger absolute bound, which is truncated to
            // Int64 first, so 1.6 is passed as 1.
            int integerBits = decimalBits + TextConverter.Integerbits((Int64)Math.Max(Math.Abs(urv), Math.Abs(lrv)));
            return integerBits;
        }

        /// <summary>
        /// DIPressureDialGauge.ConvertToInstrument calls this constructor. The base handles the
        /// inherited fields, and only ScaleDivision is read here.
        /// </summary>
        internal PressureDialGauge(Documenting.DataInterface.Instruments.DIPressureDialGauge diInstrument)
            : base(diInstrument)
        {
            this.ScaleDivision = diInstrument.ScaleDivision;
        }

        public override Documenting.DataInterface.Instruments.DIInstrument ConvertToDIInstrument()
        {
            return new Documenting.DataInterface.Instruments.DIPressureDialGauge(this);
        }

        /// <summary>
        /// A fixed list of accuracy values, in ascending order.
        /// </summary>
        public readonly static float[] AccuracyArray = new float[] { 0.06f, 0.1f, 0.16f, 0.25f, 0.4f, 0.6f, 1f, 1.6f, 2.5f, 4f };
    }

}
