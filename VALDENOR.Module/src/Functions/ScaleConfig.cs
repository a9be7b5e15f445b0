/*
 * Stores the settings of a scale transformation: an enable flag, the transfer function type, and
 * for input and output the integer digit count, unit id and name, and lower and upper range
 * values. Only the output side has a decimal count. Instances are built empty, copied from another
 * config, or filled from two TRange values.
 */
using VALDENOR.Module.Common;

namespace VALDENOR.Module.Functions
{
	public class ScaleConfig			
	{
		private bool _scaleEnable;
		/// <summary>
	    /// 是否启用标度变换
	    /// </summary>
		public bool ScaleEnable { get { return _scaleEnable; } set { _scaleEnable = value; } } 
		
		private XferFunType _xferFuncType;
		/// <summary>
	    /// 变换函数类型
	    /// </summary>
        public XferFunType XferFuncType { get { return _xferFuncType; } set { _xferFuncType = value; } }

        private int _inputDigits;
		/// <summary>
	    /// 输入量的整数位数
	    /// </summary>
        public int InputDigits { get { return _inputDigits; } set { _inputDigits = value; } }

        private int _inputUnitID;
		/// <summary>
	    /// 输入量单位ID
	    /// </summary>
        public int InputUnitID { get { return _inputUnitID; } set { _inputUnitID = value; } }

		private string _inputUnitName;
		/// <summary>
	    /// 输入量单位名称
	    /// </summary>
        public string InputUnitName { get { return _inputUnitName; } set { _inputUnitName = value; } } 

        private double _inputLrv;
		/// <summary>
	    /// 输入量的下限
	    /// </summary>
        public double InputLrv { get { return _inputLrv; } set { _inputLrv = value; } }

        private double _inputUrv;
		/// <summary>
	    /// 输入量的上限
	    /// </summary>
        public double InputUrv { get { return _inputUrv; } set { _inputUrv = value; } }

        private int _outputDigits;
		/// <summary>
	    /// 输出量的整数位数
	    /// </summary>
        public int OutputDigits { get { return _outputDigits; } set { _outputDigits = value; } }

        private int _outputDecimals;
		/// <summary>
	    /// 输出量的小数位数
	    /// </summary>
        public int OutputDecimals { get { return _outputDecimals; } set { _outputDecimals = value; } }

        private int _outputUnitID;
		/// <summary>
	    /// 输出量的单位ID
	    /// </summary>
        public int OutputUnitID { get { return _outputUnitID; } set { _outputUnitID = value; } }

        private string _outputUnitName;
		/// <summary>
	    /// 输出量的单位名称
	    /// </summary>
        public string OutputUnitName { get { return _outputUnitName; } set { _outputUnitName = value; } } 

        private double _outputLrv;
		/// <summary>
	    /// 输出量下限
	    /// </summary>
        public double OutputLrv { get { return _outputLrv; } set { _outputLrv = value; } }

        private double _outputUrv;
		/// <summary>
	    /// 输出量上限
	    /// </summary>
        public double OutputUrv { get { return _outputUrv; } set { _outputUrv = value; } }

        /// <summary>
        /// Leaves the numbers at zero, the names null, ScaleEnable false and XferFuncType at the
        /// enum's default value.
        /// </summary>
        public ScaleConfig() 
        {
        }
		/// <summary>
		/// Copies every property one by one. config must not be null, or the first read throws
		/// NullReferenceException. The unit name strings are shared, which is harmless because
		/// strings are immutable.
		/// </summary>
		public ScaleConfig(ScaleConfig config)
		{
            ScaleEnable = config.ScaleEnable;
            XferFuncType = config.XferFuncType;
            InputDigits = config.InputDigits;
            InputUnitID = config.InputUnitID;
            InputUnitName = config.InputUnitName;
            InputLrv = config.InputLrv;
            InputUrv = config.InputUrv;
            OutputDigits = config.OutputDigits;
            OutputDecimals = config.OutputDecimals;
            OutputUnitID = config.OutputUnitID;
            OutputUnitName = config.OutputUnitName;
            OutputLrv = config.OutputLrv;
            OutputUrv = config.OutputUrv;
		}
		/// <summary>
		/// Both ranges and their Unit must be non-null, since Id and Name are read from each. The
		/// input range's decimal count is not kept, because this class has nowhere to store it.
		/// Unit id and name are stored as separate copies, so a later change to the TRange does not
		/// reach this config.
		/// </summary>
		public ScaleConfig(bool enable, XferFunType funcType, TRange input, TRange output)
		{
			ScaleEnable = enable;
			XferFuncType = funcType;
			InputDigits = input.Digits;
            InputUnitID = input.Unit.Id;
            InputUnitName = input.Unit.Name;
			InputLrv = input.LRV;
            InputUrv = input.URV;
			OutputDigits = output.Digits;
			OutputDecimals = output.Decimals;
			OutputUnitID = output.Unit.Id;
            OutputUnitName = output.Unit.Name;
			OutputLrv = output.LRV;
            OutputUrv = output.URV;
		}
	}
}
