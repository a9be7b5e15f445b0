/*
 * Abstract base for an instrument record: identity and descriptive text, input and output ranges,
 * transfer function, error definition, test info, group, result count and search key, plus
 * creation and update times. There are three ways to build one: from values, which gives a new ID
 * and sets both times to now; as a copy of another instrument under a new name and serial number,
 * with the result count reset to 0; and from the data-interface form, which keeps the stored ID
 * and times. Edit overwrites the editable fields from another instrument in place. Subclasses
 * supply the category and the conversion back to the data-interface form.
 */
namespace VALDENOR.Documenting.Instruments
{
    using VALDENOR.Documenting.Base;
    using VALDENOR.Documenting.Common;
    using VALDENOR.Documenting.DataInterface.Instruments;
    using VALDENOR.Documenting.Error;
    using VALDENOR.Documenting.Search;
    using VALDENOR.Module;
    using VALDENOR.Module.Common;
    using VALDENOR.Module.Functions;
    using System;

    public abstract class Instrument : IDisposable
    {
        #region Properties
        /// <summary>
        /// A fresh Guid from the value and copy constructors, or the stored ID from the
        /// data-interface constructor; Edit never changes it.
        /// </summary>
        private Guid _id;
        /// <summary>
        /// 仪表的唯一标识
        /// </summary>
        public Guid ID
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _name;
        /// <summary>
        /// 仪表的名字
        /// </summary>
        public String Name
        {
            get { return _name; }
            set { _name = value; }
        }
        private string _sn;
        /// <summary>
        /// 仪表的出厂号码
        /// </summary>
        public String SN
        {
            get { return _sn; }
            set { _sn = value; }
        }
        private string _note;
        /// <summary>
        /// 仪表的备注
        /// </summary>
        public String Note
        {
            get { return _note; }
            set { _note = value; }
        }
        private string _owner;
        /// <summary>
        /// 仪表的拥有者
        /// </summary>
        public String Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }
        private string _location;
        /// <summary>
        /// 仪表的地址
        /// </summary>
        public String Location
        {
            get { return _location; }
            set { _location = value; }
        }
        private string _model;
        /// <summary>
        /// 仪表的型号
        /// </summary>
        public String Model
        {
            get { return _model; }
            set { _model = value; }
        }
        private CreationFlag _creationFlag;
        /// <summary>
        /// 仪表的创建标志
        /// </summary>
        public CreationFlag CreationFlag
        {
            get { return _creationFlag; }
            set { _creationFlag = value; }
        }
        /// <summary>
        /// Only the data-interface constructor assigns this; the other constructors and Edit leave
        /// it unchanged.
        /// </summary>
        private InstrumentSettings _settings;
        /// <summary>
        /// 仪表的设定值
        /// </summary>
        public InstrumentSettings Settings
        {
            get { return _settings; }
            set { _settings = value; }
        }
        private TRange _inputRange;
        /// <summary>
        /// 仪表的输入量程
        /// </summary>
        public TRange InputRange
        {
            get { return _inputRange; }
            set { _inputRange = value; }
        }
        private TRange _outputRange;
        /// <summary>
        /// 仪表的输出量程
        /// </summary>
        public TRange OutputRange
        {
            get { return _outputRange; }
            set { _outputRange = value; }
        }
        private TXferFunction _xferFunction;
        /// <summary>
        /// 仪表的传输方式
        /// </summary>
        public TXferFunction XferFunction
        {
            get { return _xferFunction; }
            set { _xferFunction = value; }
        }
        private TError _tError;
        /// <summary>
        /// 仪表的出错信息
        /// </summary>
        public TError TError
        {
            get { return _tError; }
            set { _tError = value; }
        }
        private DateTime _createTime;
        /// <summary>
        /// 仪表的创建时间
        /// </summary>
        public DateTime CreateTime
        {
            get { return _createTime; }
            set{_createTime = value; }
        }
        private DateTime _updateTime;
        /// <summary>
        /// 仪表的修改时间
        /// </summary>
        public DateTime UpdateTime
        {
            get { return _updateTime; }
            set { _updateTime = value; }
        }
        private TTestInfo _testInfo;
        /// <summary>
        /// 仪表的测试信息
        /// </summary>
        public TTestInfo TestInfo
        {
            get { return _testInfo; }
            set { _testInfo = value; }
        }
        /// <summary>
        /// The copy constructor sets 0. When the data-interface form carries 0, the search key's
        /// OperatorDic is cleared.
        /// </summary>
        private Int32 _resultCount;
        /// <summary>
        /// 结果条数
        /// </summary>
        public Int32 ResultCount
        {
            get { return _resultCount; }
            set { _resultCount = value; }
        }
        private Guid _groupID;
        /// <summary>
        /// 组ID
        /// </summary>
        public Guid GroupID
        {
            get { return _groupID; }
            set { _groupID = value; }
        }
        /// <summary>
        /// Edit copies fields into this existing key object instead of replacing it, so this
        /// instrument needs a non-null key before Edit is called.
        /// </summary>
        private TaskFuzzySearchKey _searchKey;
        /// <summary>
        /// 所需的查询关键字
        /// </summary>
        public TaskFuzzySearchKey SearchKey
        {
            get { return _searchKey; }
            set { _searchKey = value; }
        }
        /// <summary>
        /// 仪表的类别
        /// </summary>
        public abstract InstrumentCategory InstrumentCategory { get; }
        #endregion

        public Instrument(String name, string sn, String note, string owner, string location, String model, CreationFlag creationFlag,
            TRange input, TRange output, TXferFunction xferFunction, TError error, TTestInfo testInfo, Guid groupID, Int32 resultCount, TaskFuzzySearchKey searchKey)
        {
            // The value and copy constructors always start with a new random ID.
            ID = Guid.NewGuid();
            Name = name;
            SN = sn;
            Note = note;
            Owner = owner;
            Location = location;
            Model = model;
            CreationFlag = creationFlag;
            InputRange = input;
            OutputRange = output;
            XferFunction = xferFunction;
            TError = error;
            // A single DateTime.Now reading is used, so a new instrument has equal creation and
            // update times.
            CreateTime = UpdateTime = DateTime.Now;
            TestInfo = testInfo;
            GroupID = groupID;
            ResultCount = resultCount;
            SearchKey = searchKey;
        }

        /// <summary>
        /// 复制一份用于操作
        /// </summary>
        /// <param name="device"></param>
        /// <param name="name"></param>
        public Instrument(Instrument device, String name, String sn)
            : this(name, sn, device.Note, device.Owner, device.Location, device.Model, device.CreationFlag, device.InputRange, device.OutputRange, device.XferFunction, device.TError, device.TestInfo, device.GroupID, 
                   0, device.SearchKey)
        { }

        /// <summary>
        /// 编辑仪表
        /// </summary>
        /// <param name="srcInstrument">供编辑的仪表资料</param>
        public virtual void Edit(Instrument srcInstrument)
        {
            // ID, CreationFlag, CreateTime, ResultCount and Settings are left as they are, and
            // UpdateTime becomes now.
            Name = srcInstrument.Name;
            SN = srcInstrument.SN;
            Note = srcInstrument.Note;
            Owner = srcInstrument.Owner;
            Location = srcInstrument.Location;
            Model = srcInstrument.Model;
            InputRange = srcInstrument.InputRange;
            OutputRange = srcInstrument.OutputRange;
            XferFunction = srcInstrument.XferFunction;
            TError = srcInstrument.TError;
            UpdateTime = DateTime.Now;
            TestInfo = srcInstrument.TestInfo;
            GroupID = srcInstrument.GroupID;

            // Only the name, serial number, owner, location and note of the search key are copied;
            // its other members, such as OperatorDic, keep this instrument's values.
            this.SearchKey.Name = srcInstrument.SearchKey.Name;
            this.SearchKey.SN = srcInstrument.SearchKey.SN;
            this.SearchKey.Owner = srcInstrument.SearchKey.Owner;
            this.SearchKey.Location = srcInstrument.SearchKey.Location;
            this.SearchKey.Note = srcInstrument.SearchKey.Note;
        }

        internal Instrument(DIInstrument diInstrument)
        {
            // Unlike the other constructors, this keeps the stored ID, Settings, creation and
            // update times and result count.
            this.Settings = diInstrument.Settings;
            this.ID = diInstrument.ID;
            this.Name = diInstrument.Name;
            this.SN = diInstrument.SN;
            this.Note = diInstrument.Note;
            this.Owner = diInstrument.Owner;
            this.Location = diInstrument.Location;
            this.Model = diInstrument.Model;
            this.CreationFlag = diInstrument.CreationFlag;
            this.InputRange = diInstrument.InputRange;
            this.OutputRange = diInstrument.OutputRange;
            this.XferFunction = diInstrument.XferFunction;
            this.TError = diInstrument.TError;
            this.CreateTime = diInstrument.CreateTime;
            this.UpdateTime = diInstrument.UpdateTime;
            this.TestInfo = diInstrument.TestInfo;
            this.GroupID = diInstrument.GroupID;
            this.ResultCount = diInstrument.ResultCount;
            this.SearchKey = diInstrument.SearchKey;
            // With no results, the search key's OperatorDic is set to null.
            if (this.ResultCount == 0)
                this.SearchKey.OperatorDic = null;
        }

        #region 资源管理相关

        public void Dispose()
        {
            // After an explicit Dispose the finalizer is suppressed, so ~Instrument no longer
            // runs.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        //采用标准的Dispose模式, 标准的Dispose模式见http://msdn2.microsoft.com/en-us/library/fs2xkftw(vs.80).aspx
        protected virtual void Dispose(bool disposing)
        {
            // The disposed flag turns any repeated call into a no-op; subclasses override this
            // method to release what they hold.
            if (disposed) return;
            if (disposing)
            {
            }

            disposed = true;
        }

        ~Instrument()
        {
            // Passes false because it runs from the finalizer rather than from Dispose.
            Dispose(false);
        }

        private bool disposed = false;
        #endregion

        /// <summary>
        /// Each subclass produces its own data-interface form; the internal constructor reads a
        /// DIInstrument back.
        /// </summary>
        public abstract DIInstrument ConvertToDIInstrument();
    }
}
