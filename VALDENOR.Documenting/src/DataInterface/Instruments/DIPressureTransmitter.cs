using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.DataInterface.Base;
using VALDENOR.Documenting.DataInterface.Error;
using VALDENOR.Documenting.DataInterface.Search;
using VALDENOR.Documenting.DataInterface.XFerFunction;
using VALDENOR.Documenting.Instruments;
using VALDENOR.Module.Common;
using VALDENOR.Module.Functions;
using ProtoBuf;
using System;

namespace VALDENOR.Documenting.DataInterface.Instruments
{
    /// <summary>
    /// 压力变送器的数据接口类
    /// 用于描述压力变送器的接口
    /// </summary>
    [ProtoContract]
    public class DIPressureTransmitter:DIPressureInstrument
    {

        /// <summary>
        /// Starts as Analog, so a record without this field reads back as Analog.
        /// </summary>
        private VALDENOR.Documenting.Common.TransmitterType _transmitterType = VALDENOR.Documenting.Common.TransmitterType.Analog;
        /// <summary>
        /// 传感器类型
        /// </summary>
        [ProtoMember(1)]
        public VALDENOR.Documenting.Common.TransmitterType TransmitterType
        {
            get { return _transmitterType; }
            set { _transmitterType = value; }
        }

        /// <summary>
        /// Starts as PV, which is the value used when the field is absent.
        /// </summary>
        private HARTProcessType _hartProcessType = HARTProcessType.PV;
        /// <summary>
        /// 数据处理类型
        /// </summary>
        [ProtoMember(2)]
        public HARTProcessType HartProcessType
        {
            get { return _hartProcessType; }
            set { _hartProcessType = value; }
        }

        /// <summary>
        /// 默认的构造函数
        /// </summary>
        public DIPressureTransmitter()
        { }

        /// <summary>
        /// 压力变送器的数据接口构造函数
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
        /// <param name="transmitterType">传感器类型</param>
        /// <param name="hartProcessType">数据处理类型</param>
        public DIPressureTransmitter(Guid id, string name, string sn, string note, string owner, string location, string model,
            CreationFlag creationFlag, InstrumentCategory category,
            DITRange input, DITRange output,DIXferFunction xferFunction,
            DITError error,DITTestInfo testInfo, Guid groupID, int resultCount, DITaskFuzzySearchKey searchKey,
            DateTime createTime, DateTime updateTime,
            DIPressureType pType,
            TransmitterType transmitterType, HARTProcessType hartProcessType)
            : base(id, name, sn, note, owner, location, model, creationFlag, category, input, output, xferFunction, error, testInfo, groupID, resultCount, 
                searchKey, createTime, updateTime, pType)
        {
            // Both values are set after the base constructor has filled the shared instrument
            // fields.
            TransmitterType = transmitterType;
            HartProcessType = hartProcessType;
        }

        /// <summary>
        /// 从任务实例构造数据接口类的构造函数
        /// </summary>
        /// <param name="instrument"></param>
        public DIPressureTransmitter(PressureTransmitter instrument)
            : base(instrument)
        {
            // Copies the two transmitter-only settings. Everything else comes from the base
            // conversion.
            this.TransmitterType = instrument.TransmitterType;
            this.HartProcessType = instrument.HartProcessType;
        }

        /// <summary>
        /// 把数据接口类转换为实例
        /// </summary>
        /// <returns>转换过的仪表数据实例</returns>
        public override Instrument ConvertToInstrument()
        {
            // Builds a PressureTransmitter from this record, which reverses the constructor that
            // takes a PressureTransmitter.
            return new PressureTransmitter(this);
        }
    }
}
