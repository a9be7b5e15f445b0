/*
 * An abstract base for device-description parameters. It holds name, label, byte size, storage
 * type, optional limits, unit, read and write commands, a status, and lists of dependent
 * parameters. Subclasses supply the big-endian conversions and the byte-level SetValue. The static
 * SetValue(param, bytes, index) is the path that also maintains status: it maps the subclass
 * result to Good or Bad, resets dependent parameters to Initial, and publishes change
 * notifications. Clone copies the parameter and rebuilds its write command, so the clone's request
 * data points at the clone.
 */
using System;
using System.Collections.Generic;
using VALDENOR.FieldBus.HART;

namespace VALDENOR.FieldBus.HARTDD.Parser.Common
{
    public delegate void OnParamValueChangedEventHandler(object sender);

    /// <summary>
    /// Parameter abstract base class
    /// </summary>
    public abstract class Param : IFormattable, IDisposable
    {
        #region Fields

        /// <summary>
        /// Holds the byte size passed to the constructor; Size and RealSize both return it unless a
        /// subclass overrides them.
        /// </summary>
        protected ushort i;
        protected ushort realSize;

        private object realValue;
        private String tag;

        private ParamStatus status;
        private List<Param> unitRelatedParams;
        private List<Param> refreshRelatedParams;

        #endregion Fields

        #region Constructors

        protected Param(String name, String label, ushort size, StoreType storeage)
        {
            this.name = name;
            this.label = label;
            this.i = size;
            this.storeage = storeage;
            isCanWrite = false;
            // Every parameter starts as Initial, so the first successful static SetValue counts as
            // a status change even if the value matches.
            status = ParamStatus.Initial;
        }


        #endregion Constructors

        #region Properties

        private bool isDisposed = false;

        /// <summary>
        /// 获取参数名
        /// </summary>
        public String Name
        {
            get { return name; }
        }

        private String name = String.Empty;

        public virtual UInt16 Size
        {
            get { return i; }
        }

        public virtual UInt16 RealSize
        {
            get { return i; }
        }

        public virtual object RealValue
        {
            get { return realValue; }
            set { realValue = value; }
        }

        /// <summary>
        /// 获取参数值域
        /// </summary>
        public float Lower
        {
            get { return lower; }
            internal set { lower = value; }
        }

        public float Upper
        {
            get { return upper; }
            internal set { upper = value; }
        }

        /// <summary>
        /// NaN means "no limit", so HasLimit is true as soon as either bound is set.
        /// </summary>
        private float lower = float.NaN;
        private float upper = float.NaN;

        public String Tag
        {
            get { return tag; }
            internal set { tag = value; }
        }

        public Boolean HasLimit
        {
            get { return !float.IsNaN(lower) || !float.IsNaN(upper); }
        }

        public Boolean IsCanWrite
        {
            // Writability depends only on whether a write command is assigned.
            get { if (writeCommand!=null) return true; else return false; }
        }

        private Boolean isCanWrite = false;

        public StoreType Storeage
        {
            get { return storeage; }
            internal set { storeage = value; }
        }

        private StoreType storeage = StoreType.Local;

        /// <summary>
        /// 获取参数标签串
        /// </summary>
        public String Label
        {
            get { return label; }
        }

        private String label = String.Empty;

        public virtual ParamStatus Status
        {
            get { return status; }
            set { status = value; }
        }

        public Boolean IsGood
        {
            get { if (Status == ParamStatus.Good) return true; else return false; }
        }

        public HartDDDevice DDDevice
        {
            get { return _DDDevice; }
            internal set { _DDDevice = value; }
        }

        private HartDDDevice _DDDevice = null;//设备

        #endregion Properties

        #region Methods
        #region Release resources

        /// <summary>
        /// Release the resources occupied by the current
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            //Tell the garbage collector did not call Destruct
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Destructor function, Destruct implicit call the Dispose(false)
        /// </summary>
        ~Param()
        {
            Dispose(false);
        }

        /// <summary>
        /// Eliminated class library inheritance types to release unmanaged resources
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (isDisposed)
                return;
            if (disposing)
            {
            }
            isDisposed = true;
        }

        #endregion Release resources

        /// <summary>
        /// 克隆对象
        /// </summary>
        public virtual Param Clone()
        {
            // MemberwiseClone is shallow: the read command, unit parameter, related lists and
            // event handlers are shared with the original. Only the write command is rebuilt.
            Param clone = (Param)this.MemberwiseClone();
            if (writeCommand != null && writeCommand.Request.Count > 0)
            {
                List<DataItem> datas = new List<DataItem>();
                foreach (DataItem item in writeCommand.Request)
                {
                    // Matched by reference, so only this parameter's request items point at the
                    // clone; items for other parameters are reused as they are.
                    if (item.DataParam == this)
                    {
                        DataItem ndi = new DataItem(clone);
                        datas.Add(ndi);
                    }
                    else
                    {
                        datas.Add(item);
                    }
                }
                HARTCommand nc = null;
                // Commands with Special logic are rebuilt as HARTSpecialLogicCommand, whose
                // constructor takes no command number.
                if (writeCommand.Logic != LogicTypes.Special)
                {
                    nc = new HARTCommand(writeCommand.Name, writeCommand.Number, writeCommand.Operation, writeCommand.Logic, datas, writeCommand.Reply, writeCommand.ResponseCodes);
                }
                else//special
                {
                    nc = new HARTSpecialLogicCommand(writeCommand.Name, writeCommand.Operation, writeCommand.Logic, datas, writeCommand.Reply, writeCommand.ResponseCodes);
                }
                clone.writeCommand = nc;
            }
            return clone;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="param"></param>
        public static Byte[] ToBigEndianBytes(Param param)
        {
            if (param != null)
            {
                return param.ToBigEndianBytes();
            }
            return null;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="param"></param>
        public static Byte[] ToBigEndianBytes(Param param, Object valObj)
        {
            // A null value returns null without calling the subclass conversion.
            if (param != null && valObj != null)
            {
                return param.ToBigEndianBytes(valObj);
            }
            return null;
        }

        public abstract string ToString(string format);
        public abstract string ToString(string format, IFormatProvider formatProvider);
        public abstract Byte[] ToBigEndianBytes();
        public abstract Byte[] ToBigEndianBytes(Object valObj);

        public virtual int SetValue(Object value)
        {
            // Converts and applies at index 0 but skips the status and event handling of the
            // static SetValue. A failed conversion hands null to the byte-level SetValue, which
            // the shown subclasses answer with 0.
            return this.SetValue(this.ToBigEndianBytes(value), 0);
        }

       
        /// <summary>
        /// 
        /// </summary>
        /// <param name="bigEndianBytes"></param>
        /// <param name="startIndex"></param>
        public abstract Int32 SetValue(Byte[] bigEndianBytes, int startIndex);


        /// <summary>
        /// 
        /// </summary>
        /// <param name="param"></param>
        /// <param name="bigEndianBytes"></param>
        /// <param name="startIndex"></param>
        /// <returns></returns>
        public static int SetValue(Param param, Byte[] bigEndianBytes, int startIndex)
        {
            // Only PropertyParam and PropertyEnumParam may be set with null bytes; for any other
            // type that case returns 0 without changing status.
            if (param != null && (bigEndianBytes != null
                || param is PropertyParam || param is PropertyEnumParam))
            {
                ParamStatus oldStatus = param.Status;
                int setValue = param.SetValue(bigEndianBytes, startIndex);
                // Any nonzero result (1 changed, −1 unchanged) counts as Good; 0 means the bytes
                // were unusable and sets Bad.
                if (setValue != 0) param.Status = ParamStatus.Good;
                else param.Status = ParamStatus.Bad;
                bool statusChanged = !(oldStatus == param.Status);
                // Dependents are reset unless both value and status stayed the same. For example,
                // an Initial parameter set to bytes equal to its current value returns −1 but
                // turns Good, so dependents reset and the event fires. Repeating the same call
                // then does neither.
                if(setValue != -1 || statusChanged)
                    param.ResetRelatedParamsStatus();
                if (setValue == 1 || (param.IsGood && statusChanged))
                    param.ParamValueChangedEventPublished();
                return setValue;
            }
            else
            {
                return 0;// 参数为空
            }
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="bigEndianBytes"></param>
        /// <param name="startIndex"></param>
        public virtual Boolean Equals(byte[] bigEndianBytes, int startIndex)
        {
            // The range test requires startIndex + Size − 1 < Length; for Size 2 at index 3 the
            // array needs at least 5 bytes. The subclass bytes must also be exactly Size long.
            if (bigEndianBytes != null && startIndex >= 0
                && bigEndianBytes.Length > startIndex + this.Size - 1)
            {
                Byte[] bytes = this.ToBigEndianBytes();
                if (bytes != null && bytes.Length == this.Size)
                {
                    for (int i = 0; i < bytes.Length; i++)
                    {
                        if (bytes[i] != bigEndianBytes[startIndex + i])
                            return false;
                    }
                    return true;
                }
            }
            return false;
        }

        #endregion Methods

        #region read,write command
        public ICommand ReadCommand
        {
            get { return readCommand; }
            set { readCommand = value; }
        }

        private ICommand readCommand = null;

        public ICommand WriteCommand
        {
            get { return writeCommand; }
            set { writeCommand = value; }
        }

        private ICommand writeCommand = null;
        #endregion

        #region display formet
        public int Resolution
        {
            get { return resolution; }
            set { resolution = value; }
        }
        private int resolution = -1;
        public string ConstantUnit
        {
            get { return constantUnit; }
            set { constantUnit = value; }
        }
        private string constantUnit = null;

        public virtual String Unit
        {
            get
            {
                // A constant unit wins over the unit parameter's text; with neither set, the
                // result is an empty string.
                if (ConstantUnit != null)
                    return ConstantUnit;
                else if (UnitParam != null)
                    return UnitParam.ToString();
                else
                    return String.Empty;
            }
        }

        public Param UnitParam
        {
            get { return unitParam; }
            internal set { unitParam = value; }
        }

        private Param unitParam = null;

        public List<Param> UnitRelatedParams
        {
            get { return unitRelatedParams; }
            internal set { unitRelatedParams = value; }
        }

        public void ResetUnitRelatedParamsStatus()
        {
            if (UnitRelatedParams != null)
            {
                foreach (Param param in unitRelatedParams)
                {
                    // Null entries are skipped; the others go back to Initial, so IsGood is false
                    // for them until their next set.
                    if (param != null) param.Status = ParamStatus.Initial;
                }
            }
        }

        public List<Param> RefreshRelatedParams
        {
            get { return refreshRelatedParams; }
            internal set { refreshRelatedParams = value; }
        }


        public void ResetRefreshRelatedParamsStatus()
        {
            if (RefreshRelatedParams != null)
            {
                foreach (Param param in refreshRelatedParams)
                {
                    if (param != null) param.Status = ParamStatus.Initial;
                }
            }
        }

        public void ResetRelatedParamsStatus()
        {
            ResetUnitRelatedParamsStatus();
            ResetRefreshRelatedParamsStatus();
        }

        #endregion


        #region static functions
        /// <summary>
        /// 查找指定名称参数
        /// </summary>
        /// <param name="paramList">参数列表</param>
        /// <param name="paramName">参数名</param>
        /// <returns></returns>
        public static Param Find(List<Param> paramList, string paramName)
        {
            if (String.IsNullOrEmpty(paramName) || paramList == null || paramList.Count == 0)
                return null;

            // The list version trims the name before comparing, but the array version below does
            // not. Both compare case-insensitively in the current culture and return the first
            // match.
            paramName = paramName.Trim();
            foreach (Param param in paramList)
            {
                if (param !=null && paramName.Equals(param.Name, StringComparison.CurrentCultureIgnoreCase))
                {
                    return param;
                }
            }
            return null;
        }

        /// <summary>
        /// 查找指定名称参数
        /// </summary>
        /// <param name="paramList">参数集</param>
        /// <param name="paramName">参数名</param>
        /// <returns></returns>
        public static Param Find(Param[] paramList, string paramName)
        {
            if (String.IsNullOrEmpty(paramName) || paramList == null || paramList.Length == 0)
                return null;

            foreach (Param param in paramList)
            {
                if (param != null && paramName.Equals(param.Name, StringComparison.CurrentCultureIgnoreCase))
                {
                    return param;
                }
            }
            return null;
        }

        /// <summary>
        /// 返回变量value的整数位数
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Int32 Integerbits(Int64 value)
        {
            Int32 counter;
            Int64 mytemp;

            mytemp = value;
            // Counts decimal digits by dividing by 10 until the value drops below 10; 12345 gives
            // 5. Any negative value gives 1. Values of 10^18 or more run out of loop passes and
            // give 0.
            for (counter = 0; counter < 18; counter++)
            {
                if (mytemp < 10)
                    return counter + 1;
                mytemp /= 10;
            }

            return 0;
        }

        #endregion

        #region 事件处理
        /// <summary>
        /// 触发事件发布
        /// </summary>
        internal void ParamValueChangedEventPublished()
        {
            // Subscribers are called only while the status is Good, but the owning DDDevice is
            // told of every change whatever the status.
            if (this.ONParamValueChanged != null && status == ParamStatus.Good)
                this.ONParamValueChanged(this);
            if (this.DDDevice != null)
                this.DDDevice.TriggerParamChangedEvent(this);
        }

        /// <summary>
        /// 清除事件
        /// </summary>
        public void RemoveParamValueChangedEvent()
        {
            // Drops every subscriber at once, including ones other code added.
            ONParamValueChanged = null;
        }

        private OnParamValueChangedEventHandler ONParamValueChanged = null;

        public event OnParamValueChangedEventHandler OnParamValueChangedEvent
        {
            // Synchronized locks on this instance, so concurrent add and remove calls do not lose
            // handlers.
            [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                ONParamValueChanged += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                ONParamValueChanged -= value;
            }
        }
        #endregion
    }
}
