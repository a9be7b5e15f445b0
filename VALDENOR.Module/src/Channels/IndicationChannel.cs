/*
 * Models an indication channel: a channel that only displays values and cannot measure, output,
 * tare or filter, so each capability flag is a fixed constant. The constructor stores the name and
 * range, picks the icons and builds the process variables from the range. PV and SV refer to the
 * same object as TaredVar, so a value written to TaredVar is also what PV, SV and PVText show.
 * SetProcessValues writes one reading through the raw, trimmed, filtered, tared and scaled
 * variables and then raises OnTaredVarChanged. FV and TV are never assigned here and stay null.
 */
using VALDENOR.Module.Base;
using VALDENOR.Module.Common;
using VALDENOR.Resources;
using System;
using System.Drawing;

namespace VALDENOR.Module.Channels {
    /// <summary>
    /// 仪表信号通道
    /// </summary>   
    public class IndicationChannel : IChannel {

        #region 属性

        // ID
        public Guid Id { get; private set; }

        // 名称
        public string Name { get; private set; }

        // 在线
        public bool IsOnline {
            get {
                // Fixed at true, because no connection state is tracked for this channel.
                return true;
            }
        }

        // 通路类别
        public ChannelType ChannelType {
            get {
                return ChannelType.Indication;
            }
        }

        // 待机图标
        public Image Image { get; private set; }

        // 激活图标
        public Image ActiveImage { get; private set; }

        // 精度
        public string Accuracy { get; private set; }

        // 量程
        public virtual TRange Range { get; private set; }

        // 最近校准日期
        public DateTime? CalDate { get; private set; }

        // 可测信号
        public bool IsCanMeasure {
            get {
                return false;
            }
        }

        // 可输出信号
        public bool IsCanSource {
            get {
                return false;
            }
        }

        // 支持输出曲线
        public bool IsCanAutoSource {
            get {
                return false;
            }
        }

        // 信号用途
        public bool IsIndication {
            // Fixed at true. This flag, together with the false measure, source and auto-source
            // flags, marks the channel as display only.
            get {
                return true;
            }
        }

        // 支持清零
        public bool ZeroEnable {
            get {
                return false;
            }
        }

        /// <summary>
        /// 过程变量
        /// </summary>
        public TVar PV { get; protected set; }

        /// <summary>
        /// 设定值
        /// </summary>
        public TVar SV { get; protected set; }

        /// <summary>
        /// Final Value
        /// </summary>
        public TVar FV { get; protected set; }

        /// <summary>
        /// Track Value
        /// </summary>
        public TVar TV { get; protected set; }

        /// <summary>
        /// 标度
        /// </summary>
        public TVar ScaledVar { get; protected set; }

        /// <summary>
        /// 清零
        /// </summary>
        public TVar TaredVar { get; protected set; }

        /// <summary>
        /// 滤波
        /// </summary>
        public TVar FilterVar { get; protected set; }

        /// <summary>
        /// 传感器微调
        /// </summary>
        public TVar SensorTrimmedVar { get; protected set; }

        /// <summary>
        /// 传感器原始值
        /// </summary>
        public TVar SensorRawVar { get; protected set; }

        /// <summary>
        /// 滤波器支持
        /// </summary>
        public bool FilterSupport {
            // The five support flags below are all constant false, so callers should not offer
            // filter, stability, tare, statistics or scale features for this channel.
            get {
                return false;
            }
        }

        /// <summary>
        /// 稳定性检查支持
        /// </summary>
        public bool StableSupport {
            get {
                return false;
            }
        }

        /// <summary>
        /// 清零支持
        /// </summary>
        public bool TareSupport {
            get {
                return false;
            }
        }

        /// <summary>
        /// 统计支持
        /// </summary>
        public bool StatisticSupport {
            get {
                return false;
            }
        }

        /// <summary>
        /// 标度支持
        /// </summary>
        public bool ScaleSupport {
            get {
                return false;
            }
        }

        /// <summary>
        /// 过程值文本
        /// </summary>
        public string PVText {
            get {
                // Because PV is the same object as TaredVar, this text reflects the last value
                // passed to SetProcessValues, or an empty string while PV is null.
                return PV != null ? PV.ValueText : string.Empty;
            }
        }

        public virtual string UnitName {
            get {
                // A missing range or unit gives the placeholder text instead of throwing.
                // SetProcessValues has no such guard.
                if (Range == null || Range.Unit == null)
                    return "???";
                else
                    return Range.UnitName;
            }
        }


        #endregion

        #region 事件
        // 清零变量变化
        public event OnTaredVarChangedEventHandler OnTaredVarChanged = null;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="range">量程</param>
        public IndicationChannel(string name, TRange range) {
            // Every instance gets the same empty Guid, so Id cannot tell two indication channels
            // apart.
            this.Id = Guid.Empty;
            this.Name = name;
            this.Range = range;

            // Uses the output-channel icons for both the idle and the active state.
            this.Image = ImagesManager.Channel.Output;
            this.ActiveImage = ImagesManager.Channel.Output_Active;

            // Must run after Range is assigned, because each variable is created from this.Range.
            InitialProcessVar();
        }

        #endregion

        #region 公共方法

        /// <summary>
        /// 设置过程值
        /// </summary>
        /// <param name="pv"></param>
        /// <returns></returns>
        public bool SetProcessValues(double pv) {

            // 设置仪表模块的RAW数值
            TVar.SetValue(SensorRawVar, pv, this.Range.Unit);

            // 设置仪表模块的TRIM后的数据
            TVar.SetValue(SensorTrimmedVar, pv, this.Range.Unit);

            // 设置过滤值
            TVar.SetValue(FilterVar, pv, this.Range.Unit);

            // 设置清零数据
            TVar.SetValue(TaredVar, pv, this.Range.Unit);

            // 设置标度值
            TVar.SetValue(ScaledVar, pv, this.Range.Unit);

            // Raised only after all five variables hold the new value, so handlers read a fully
            // updated TaredVar and PV.
            TriggerOnTaredVarChanged(TaredVar);

            // Always returns true. No step above reports failure.
            return true;
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 初始化过程值变量
        /// </summary>
        private void InitialProcessVar() {

            // When the constructor runs, every variable is still null, so each branch creates a
            // new TVar. The else branches apply only if this method runs again with the variables
            // already set.
            if (this.SensorRawVar == null)
                this.SensorRawVar = new TVar(this.Range);
            else
                TVar.SetDigits(this.SensorRawVar, Range.Digits, Range.Decimals);

            if (this.SensorTrimmedVar == null)
                this.SensorTrimmedVar = new TVar(this.Range);
            else
                TVar.SetDigits(this.SensorTrimmedVar, Range.Digits, Range.Decimals);

            if (this.FilterVar == null)
                this.FilterVar = new TVar(this.Range);
            else
                TVar.SetDigits(this.FilterVar, Range.Digits, Range.Decimals);

            if (this.TaredVar == null)
                this.TaredVar = new TVar(this.Range);
            else
                TVar.SetDigits(this.TaredVar, Range.Digits, Range.Decimals);

            // Unlike the four variables above, ScaledVar gets no SetDigits call when it already
            // exists.
            if (this.ScaledVar == null)
                this.ScaledVar = new TVar(this.Range);

            if (this.PV == null) {
                // PV and SV are aliased to TaredVar rather than given their own objects. For
                // example, calling SetProcessValues(12.5) makes PV, SV and TaredVar all show 12.5.
                this.PV = this.SV = this.TaredVar;
            }
        }

        // 触发归零变量变化事件
        private void TriggerOnTaredVarChanged(TVar taredVar) {
            // The null check skips raising the event when no handler is subscribed.
            if (OnTaredVarChanged != null)
                OnTaredVarChanged(this, taredVar);
        }

        #endregion


    }
}
