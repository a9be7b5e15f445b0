using System;
using System.Collections.Generic;
using System.Xml;
using VALDENOR.FieldBus.HARTDD.Parser.Common;

namespace VALDENOR.FieldBus.HARTDD.Parser.Xml
{
    /// <summary>
    /// Reads one CODE element: &lt;CODE value="5" type="ERROR" commands="35,36"&gt;Too few data
    /// bytes&lt;/CODE&gt;. The value is decimal or "0x" hex; the type names a ResponseCodeClass (case
    /// ignored); the text (or a description attribute) is the description; commands, when given,
    /// limits a device-wide code to those commands.
    /// </summary>
    internal class XmlResponseCode : XmlDDNode
    {
        public XmlResponseCode(XmlNode node)
            : base(node)
        {
        }

        /// <summary>
        /// Null when the value is missing or not a byte.
        /// </summary>
        public ResponseCode Parse()
        {
            if (Node == null || Node.Attributes == null) return null;
            XmlAttribute valueAttr = Node.Attributes["value"];
            if (valueAttr == null) return null;

            byte code;
            List<ushort> commands = null;
            ResponseCodeClass codeType = ResponseCodeClass.UNDEFINED;
            try
            {
                string v = valueAttr.Value.Trim().ToLower();
                code = v.StartsWith("0x") ? Convert.ToByte(v, 16) : Convert.ToByte(v, 10);

                XmlAttribute typeAttr = Node.Attributes["type"];
                if (typeAttr != null)
                    codeType = (ResponseCodeClass)Enum.Parse(typeof(ResponseCodeClass), typeAttr.Value.Trim(), true);

                XmlAttribute cmdsAttr = Node.Attributes["commands"];
                if (cmdsAttr != null)
                {
                    commands = new List<ushort>();
                    foreach (string c in cmdsAttr.Value.Split(','))
                    {
                        if (c.Trim().Length > 0)
                            commands.Add(ushort.Parse(c.Trim()));
                    }
                }
            }
            catch
            {
                return null;
            }

            XmlAttribute descAttr = Node.Attributes["description"];
            string description = descAttr != null ? descAttr.Value : Node.InnerText.Trim();
            return new ResponseCode(code, codeType, description, commands);
        }
    }

    /// <summary>
    /// Reads a RESPONSE_CODES element holding CODE children.
    /// </summary>
    internal class XmlResponseCodes : XmlDDNode
    {
        public XmlResponseCodes(XmlNode node)
            : base(node)
        {
        }

        /// <summary>
        /// Codes that do not parse are left out; null for a missing node.
        /// </summary>
        public static List<ResponseCode> Parse(XmlResponseCodes codes)
        {
            if (codes == null || codes.Node == null) return null;
            XmlNodeList nodes = codes.Node.SelectNodes("./CODE");
            List<ResponseCode> list = new List<ResponseCode>(nodes.Count);
            foreach (XmlNode node in nodes)
            {
                ResponseCode code = new XmlResponseCode(node).Parse();
                if (code != null)
                    list.Add(code);
            }
            return list;
        }
    }
}
