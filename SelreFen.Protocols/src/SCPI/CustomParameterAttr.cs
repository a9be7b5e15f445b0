/*
 * Describes one parameter of a custom SCPI command: the allowed types and values, the default
 * unit, value and type, and whether it may be left out. The OptionalTypes and DefaultType setters
 * only accept defined ParameterType values and otherwise keep the previous value without error.
 * The full constructor assigns fields directly and skips those checks.
 */
using System;

namespace SelreFen.Protocols.SCPI
{
    public class CustomParameterAttr
    {
        private ParameterType[] optionalTypes;
        private string[] optionalValues;
        private string defaultUnit;
        private string defaultValue;
        private ParameterType defaultType;
        private bool isOptional;

        
        /// <summary>
        /// defaultType is not set here, so it keeps the enum's zero value.
        /// </summary>
        public CustomParameterAttr()
        {
            this.optionalTypes = null;
            this.optionalValues = null;
            this.defaultUnit = string.Empty;
            this.defaultValue = string.Empty;
            this.isOptional = false;
        }

        /// <summary>
        /// Stores the given arrays and values as they are, without the setters' checks.
        /// </summary>
        public CustomParameterAttr(ParameterType[] opTypes, string[] opValues, string defUnit, string defValue,ParameterType defType, bool option)
        {
            this.optionalTypes = opTypes;
            this.optionalValues = opValues;
            this.defaultUnit = defUnit;
            this.defaultValue = defValue;
            this.defaultType = defType;
            this.isOptional = option;

        }

        /// <summary>
        /// 自定义命令参数可选类型数组
        /// </summary>
        public ParameterType[] OptionalTypes
        {
            get
            {
                return this.optionalTypes;
            }

            set
            {
                if(value!=null)
                {
                    // The array is kept only if every element is a defined ParameterType. Because
                    // isDefined starts false, an empty array is also refused.
                    bool isDefined=false;
                    foreach (ParameterType val in value)
                    {
                        isDefined = false;
                        if (Enum.IsDefined(typeof(ParameterType), val))
                        {
                            isDefined = true;
                        }
                        if (!isDefined)
                        {
                            break;
                        }
                    }
                    if (isDefined)
                    {
                        this.optionalTypes = value;
                    }
                }
            }
        }

        /// <summary>
        /// 自定义命令的可选参数值数组
        /// </summary>
        public string[] OptionalValues
        {
            get
            {
                return this.optionalValues;
            }

            set
            {
                this.optionalValues = value;
            }
        }

        /// <summary>
        /// 自定义命令的默认单位
        /// </summary>
        public string DefaultUnit
        {
            get
            {
                return this.defaultUnit;
            }

            set
            {
                this.defaultUnit = value;
            }
        }

        /// <summary>
        /// 自定义命令的默认参数
        /// </summary>
        public string DefaultValue
        {
            get
            {
                return this.defaultValue;
            }

            set
            {
                this.defaultValue = value;
            }
        }

        /// <summary>
        /// 自定义命令的默认类型
        /// </summary>
        public ParameterType DefaultType
        {
            get
            {
                return this.defaultType;
            }

            set
            {
                // An undefined value, such as an out-of-range cast, is ignored.
                if (Enum.IsDefined(typeof(ParameterType), value))
                {
                    this.defaultType = value;
                }
            }
        }

        /// <summary>
        /// 自定义命令的参数是否可选
        /// </summary>
        public bool IsOptional
        {
            get
            {
                return this.isOptional;
            }

               
            set
            {
                this.isOptional = value;
            }
        }
    }
}
