using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.DataInterface.Base;
using VALDENOR.Documenting.DataInterface.Error;
using VALDENOR.Documenting.DataInterface.Search;
using VALDENOR.Documenting.DataInterface.XFerFunction;
using VALDENOR.Documenting.Instruments;
using VALDENOR.Module.Functions;
using ProtoBuf;
using System;

namespace VALDENOR.Documenting.DataInterface.Instruments
{
    /// <summary>
    /// 压力表的数据接口类
    /// 用于描述压力表的接口
    /// </summary>
    [ProtoContract]
    public class DIPressureDialGauge:DIPressureInstrument
    {
        /// <summary>
        /// Zero is both the default and the value a record gets when this field is missing.
        /// </summary>
        private double _scaleDivision = 0;
        /// <summary>
        /// 分度值
        /// </summary>
        [ProtoMember(1)]
        public double ScaleDivision
        {
            get { return _scaleDivision; }
            set { _scaleDivision = value; }
        }


        /// <summary>
        /// 默认的构造函数
        /// </summary>
        public DIPressureDialGauge()
        { }
        /// <summary>
        /// 压力表的数据接口构造函数
        /// </summary>
        /// <param name="id">设备对应的ID</param>
        /// <param name="name">设备名称</param>
        /// <param name="sn">设备编号</param>
        /// <param name="note">备注</param>
        /// <param name="owner">拥有者/送检单位</param>
        /// <param name="location">放置位置</param>
        /// <param name="model">设备的型号</param>
        /// <param name="creationFlag">创建状态</param>
        /// <param name="category">设备类型</param>
        /// <param name="input">输入量程</param>
        /// <param name="output">输出量程</param>
        /// <param name="xferFunction">传递函数</param>
        /// <param name="error">误差</param>
        /// <param name="testInfo">检定数据</param>
        /// <param name="groupID"></param>
        /// <param name="resultCount"></param>
        /// <param name="searchKey">是否检索对应的搜索键</param>
        /// <param name="createTime">创建时间</param>
        /// <param name="updateTime">最后更新时间</param>
        /// <param name="pType">测压类型</param>
 /// <param name="scaleDivision">分度值</param>
        public DIPressureDialGauge(Guid id, string name, string sn, string note, string owner, string location, string model,
            CreationFlag creationFlag, InstrumentCategory category,
            DITRange input, DITRange output, DIXferFunction xferFunction,
            DITError error, DITTestInfo testInfo, Guid groupID, int resultCount, DITaskFuzzySearchKey searchKey,
            DateTime createTime, DateTime updateTime,
            DIPressureType pType,double scaleDivision)
            : base(id, name, sn, note, owner, location, model, creationFlag, category, input, output, xferFunction, error, testInfo, groupID, resultCount, searchKey,
                createTime, updateTime, pType)
        {
            // The scale division is the only gauge-specific value. The base constructor stores the
            // rest.
            ScaleDivision = scaleDivision;
        }

        /// <summary>
        /// 从任务实例构造数据接口类的构造函数
        /// </summary>
        /// <param name="instrument"></param>
        public DIPressureDialGauge(PressureDialGauge instrument)
            : base(instrument)
        {
            // This mirrors the gauge constructor that reads ScaleDivision back, so a round trip
            // keeps the value.
            this.ScaleDivision = instrument.ScaleDivision;
        }

        /// <summary>
        /// 把数据接口类转换为实例
        /// </summary>
        /// <returns>转换过的仪表数据实例</returns>
        public override Instrument ConvertToInstrument()
        {
            // Creates the instrument through the gauge's internal record constructor.
            return new PressureDialGauge(this);
        }
    }
}
