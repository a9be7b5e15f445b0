/*
 * Plain data holders for SCPI units and parameters. UnitInfo links a unit name to a base unit and
 * a conversion factor, and ParameterInfo holds a parameter's text value, its type, its numeric
 * subtype, its unit and a default flag. Their enum setters ignore undefined values, so a property
 * always keeps a declared member.
 */
using System;

namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// Stores unit information
    /// </summary>
    public class UnitInfo
    {
        #region protected members

        private UnitType type;
        //Unit name
        private String name;
        private String baseUnit;
        private Double conversionFactor;
        #endregion

        /// <summary>
        /// Defaults to no unit type, empty names and a factor of 1.0.
        /// </summary>
        public UnitInfo()
        {
            this.type = UnitType.None;
            this.name = String.Empty;
            this.baseUnit = String.Empty;
            this.conversionFactor = 1.0;
        }

        public UnitInfo(UnitType unitType, String unitName, String bUnit, Double convFactor)
        {
            this.type = unitType;
            this.name = unitName;
            this.baseUnit = bUnit;
            // The factor is stored as given, with no check for zero or negative values.
            this.conversionFactor = convFactor;
        }
        #region public members

        public UnitType Type
        {
            get { return this.type; }
            // An undefined value, such as a cast integer outside UnitType, is silently ignored and
            // the previous type is kept. The constructors assign the field directly and skip this
            // check.
            set { if (Enum.IsDefined(typeof(UnitType), value)) { this.type = value; } }
        }

        public String Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public String BaseUnit
        {
            get { return this.baseUnit; }
            set { this.baseUnit = value; }
        }

        public Double ConversionFactor
        {
            get { return this.conversionFactor; }
            set { this.conversionFactor = value; }
        }
        #endregion
    }

    public class ParameterInfo
    {
        #region protected members

        private String paramValue;
        private ParameterType type;
        private NumericSubType subType;
        private String unit;
        private Boolean isDefault;
        #endregion

        /// <summary>
        /// A new parameter counts as default, with an empty value and no type or subtype.
        /// </summary>
        public ParameterInfo()
        {
            this.paramValue = String.Empty;
            this.type = ParameterType.None;
            this.subType = NumericSubType.None;
            this.unit = String.Empty;
            // The default flag is stored as given; nothing in these classes keeps it consistent
            // with Value.
            this.isDefault = true;
        }

        public ParameterInfo(String pValue, ParameterType pType, NumericSubType pSubType, String pUnit, Boolean isDef)
        {
            this.paramValue = pValue;
            this.type = pType;
            this.subType = pSubType;
            this.unit = pUnit;
            this.isDefault = isDef;
        }
        #region public members

        public String Value
        {
            get { return this.paramValue; }
            set { this.paramValue = value; }
        }

        public ParameterType Type
        {
            get { return this.type; }
            // As with UnitInfo.Type, undefined values are silently dropped and the old type is
            // kept.
            set { if (Enum.IsDefined(typeof(ParameterType), value)) { this.type = value; } }
        }

        public NumericSubType SubType
        {
            get { return this.subType; }
            // Undefined subtypes are ignored the same way. The subtype is stored whatever the Type
            // is.
            set { if (Enum.IsDefined(typeof(NumericSubType), value)) { this.subType = value; } }
        }

        public String Unit
        {
            get { return this.unit; }
            set { this.unit = value; }
        }

        public Boolean IsDefault
        {
            get { return this.isDefault; }
            set { this.isDefault = value; }
        }
        #endregion
    }
}
