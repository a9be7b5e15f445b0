/*
 * Holds test settings (an indication flag and a process test setting) in a protobuf-serializable
 * form and converts to and from the domain type TTestInfo. Each implicit operator builds a new
 * object through the matching copying constructor, so either type can be assigned where the other
 * is expected, and null passes through as null.
 */
using VALDENOR.Module.Functions;
using ProtoBuf;

namespace VALDENOR.Documenting.DataInterface.Base
{
    /// <summary>
    /// 测试信息的数据接口类
    /// 实现数据的序列化
    /// </summary>
    [ProtoContract]
    public class DITTestInfo
    {
        private bool _indicationEnable;
        /// <summary>
        /// 指示开关
        /// </summary>
        [ProtoMember(1)]
        public bool IndicationEnable
        {
            get { return _indicationEnable; }
            set { _indicationEnable = value; }
        }

        /// <summary>
        /// The property below is written as protobuf field 3. Field numbers identify values in
        /// stored data, so changing them would stop earlier serialized data from reading back
        /// correctly.
        /// </summary>
        private DITProcessTestSettings _processSetting;
        /// <summary>
        /// 过程测试设置
        /// </summary>
        [ProtoMember(3)]
        public DITProcessTestSettings ProcessSetting
        {
            get { return _processSetting; }
            set { _processSetting = value; }
        }

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public DITTestInfo()
        { }
        /// <summary>
        /// 相关检定信息构造函数
        /// </summary>
        /// <param name="indicationEnable">示值检定是否启用</param>
        /// <param name="processSetting">过程检定设置</param>
        public DITTestInfo(bool indicationEnable, DITProcessTestSettings processSetting)
        {
            IndicationEnable = indicationEnable;
            ProcessSetting = processSetting;
        }

        /// <summary>
        /// 从检定数据构造数据接口类
        /// </summary>
        /// <param name="info"></param>
        public DITTestInfo(Documenting.Base.TTestInfo info)
        {
            IndicationEnable = info.IndicationEnable;
            // This cast needs a conversion from the type of info.ProcessSetting to
            // DITProcessTestSettings.
            ProcessSetting = (DITProcessTestSettings)info.ProcessSetting;
        }

        public static implicit operator DITTestInfo (Documenting.Base.TTestInfo info)
        {
            // A null source returns null here and never reaches the constructor, which would
            // dereference it.
            return info == null ? null: new DITTestInfo(info);
        }

        public static implicit operator Documenting.Base.TTestInfo(DITTestInfo diInfo)
        {
            return diInfo == null ? null : new Documenting.Base.TTestInfo(diInfo);
        }
    }
}
