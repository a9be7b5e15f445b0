using System;
using System.Globalization;
using System.Xml;
using VALDENOR.FieldBus.HARTDD.Parser.Common;

namespace VALDENOR.FieldBus.HARTDD.Parser.Xml
{
    /// <summary>
    /// Reads one PARAM element of the device description:
    /// &lt;PARAM name="Tag" label="Tag" type="PASCII" size="8" storage="Static" lower="0" upper="100"
    /// resolution="2" unit="mA" value="..."/&gt;. The type is the parameter class name without
    /// "Param" (UInt8, Int8, UInt16, Int16, UInt24, Single or Float, Double, Enum, BitEnum, UnitEnum or
    /// Unit, PAscii, Ascii, Date, Time, Property, PropertyEnum, Null), case ignored. Enumerations take
    /// their items from ITEMS/ITEM (see XmlEnumParam).
    /// </summary>
    internal class XmlParam : XmlDDNode
    {
        public XmlParam(XmlNode node)
            : base(node)
        {
        }

        /// <summary>
        /// The reader for a PARAM node: XmlEnumParam for the enumeration types, else XmlParam.
        /// Null for a node without a type.
        /// </summary>
        public static XmlParam GetXmlParam(XmlNode node)
        {
            if (node == null) return null;
            string type = Attribute(node, "type");
            if (type == null) return null;
            switch (type.Trim().ToUpper())
            {
                case "ENUM":
                case "BITENUM":
                case "UNITENUM":
                case "UNIT":
                case "PROPERTYENUM":
                    return new XmlEnumParam(node);
                default:
                    return new XmlParam(node);
            }
        }

        private static string Attribute(XmlNode node, string name)
        {
            XmlAttribute attr = node.Attributes[name];
            return attr == null ? null : attr.Value;
        }

        /// <summary>
        /// Builds the parameter; null when the name is missing or the type unknown.
        /// </summary>
        public virtual Param Parse()
        {
            string name = Attribute(Node, "name");
            string type = Attribute(Node, "type");
            if (string.IsNullOrEmpty(name) || type == null) return null;

            string label = Attribute(Node, "label") ?? name;
            ushort size = 1;
            string sizeText = Attribute(Node, "size");
            if (sizeText != null && !ushort.TryParse(sizeText.Trim(), out size)) return null;

            StoreType storage = StoreType.Local;
            string storageText = Attribute(Node, "storage");
            if (storageText != null)
            {
                try
                {
                    storage = (StoreType)Enum.Parse(typeof(StoreType), storageText.Trim(), true);
                }
                catch
                {
                    return null;
                }
            }

            Param param;
            switch (type.Trim().ToUpper())
            {
                case "UINT8": param = new UInt8Param(name, label, size, storage); break;
                case "INT8": param = new Int8Param(name, label, size, storage); break;
                case "UINT16": param = new UInt16Param(name, label, size, storage); break;
                case "INT16": param = new Int16Param(name, label, size, storage); break;
                case "UINT24": param = new UInt24Param(name, label, size, storage); break;
                case "SINGLE":
                case "FLOAT": param = new SingleParam(name, label, size, storage); break;
                case "DOUBLE": param = new DoubleParam(name, label, size, storage); break;
                case "ENUM": param = new EnumParam(name, label, size, storage); break;
                case "BITENUM": param = new BitEnumParam(name, label, size, storage); break;
                case "UNITENUM":
                case "UNIT": param = new UnitEnumParam(name, label, size, storage); break;
                case "PASCII": param = new PAsciiParam(name, label, size, storage); break;
                case "ASCII": param = new AsciiParam(name, label, size, storage); break;
                case "DATE": param = new DateParam(name, label, size, storage); break;
                case "TIME": param = new TimeParam(name, label, size, storage); break;
                case "PROPERTY": param = new PropertyParam(name, label, size, storage); break;
                case "PROPERTYENUM": param = new PropertyEnumParam(name, label, size, storage); break;
                case "NULL": param = new NullParam(name, label, size, storage); break;
                default: return null;
            }

            float f;
            string text = Attribute(Node, "lower");
            if (text != null && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                param.Lower = f;
            text = Attribute(Node, "upper");
            if (text != null && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                param.Upper = f;
            int resolution;
            text = Attribute(Node, "resolution");
            if (text != null && int.TryParse(text, out resolution))
                param.Resolution = resolution;
            text = Attribute(Node, "unit");
            if (text != null)
                param.ConstantUnit = text;
            // A given value (the expected bytes of a Const parameter) is taken as it is.
            text = Attribute(Node, "value");
            if (text != null)
                param.SetValue(text);

            return param;
        }
    }
}
