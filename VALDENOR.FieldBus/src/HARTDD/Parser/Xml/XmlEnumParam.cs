/*
 * Reads an enumeration parameter from an XML node. The base parser builds the Param first. If the
 * result is an EnumParam or a PropertyEnumParam, the ITEM elements under ITEMS become a
 * value-to-label table, which is attached as that Param's Tables. Item values may be decimal or
 * hexadecimal with a 0x prefix. Any other Param kind makes Parse return null.
 */
using System;
using System.Collections.Generic;
using VALDENOR.FieldBus.HARTDD.Parser.Common;
using System.Xml;

namespace VALDENOR.FieldBus.HARTDD.Parser.Xml
{
    internal class XmlEnumParam : XmlParam
    {
        #region Constructor

        public XmlEnumParam(XmlNode node)
            : base(node)
        {

        }

        #endregion // Constructor

        #region Properties

        /// <summary>
        /// The table is rebuilt from the node on every access. An item without a label is given the
        /// decimal text of its value: value "0x1A" with no label becomes 26 mapped to "26".
        /// </summary>
        public Dictionary<UInt32, string> Items
        {
            get
            {
                XmlNodeList nodes = Node.SelectNodes("ITEMS/ITEM");

                if (nodes != null)
                {
                    Dictionary<UInt32, string> itemsTable = new Dictionary<UInt32, string>(nodes.Count);

                    foreach (XmlNode node in nodes)
                    {
                        XmlAttribute valueAttr = node.Attributes["value"];

                        // value must not be null.
                        if (valueAttr == null)
                            continue;

                        // label
                        XmlAttribute labelAttr = node.Attributes["label"];

                        // A duplicate value makes Add throw, so the later item is dropped by the
                        // catch and the first is kept. A value that is not a number, or is too
                        // large for UInt32, is skipped the same way.
                        try
                        {
                            // value
                            string strVal = valueAttr.Value.Trim().ToLower();

                            // Lowercasing first lets an "0X" prefix match too. Convert.ToUInt32
                            // with base 16 accepts the 0x prefix, so "0x10" yields 16.
                            UInt32 ui32Value = 0;

                            // Hex number
                            if (strVal.StartsWith("0x"))
                                ui32Value = Convert.ToUInt32(strVal, 16);
                            // Decimal number
                            else
                                ui32Value = Convert.ToUInt32(strVal, 10);

                            if (labelAttr != null)
                            {
                                itemsTable.Add(
                                    ui32Value,
                                    labelAttr.Value
                                    );
                            }
                            else
                            {
                                itemsTable.Add(
                                    ui32Value,
                                    ui32Value.ToString()
                                    );
                            }
                        }
                        catch
                        {
                            // parse error, just keep your eyes out.
                            continue;
                        }
                    }

                    // If no item parses, an empty table is returned rather than null.
                    return itemsTable;
                }

                return null;
            }
        }

        #endregion // Properties

        #region Public Methods

        /// <summary>
        /// The result of base.Parse decides the outcome: only the two enum kinds get their Tables
        /// filled and are returned.
        /// </summary>
        public override Param Parse()
        {
            // parent method.
            Param result = base.Parse();

            // parent method supplies EnumParam
            if (result is EnumParam)
            {
                EnumParam thisParam = (result as EnumParam);

                if (thisParam != null)
                {
                    // add the items within thie XML / ddl for a EnumParam
                    thisParam.Tables = this.Items;

                    // return goog parser
                    return result;
                }
            }
                // parent method supplies PropertyEnumParam
            else if (result is PropertyEnumParam)
            {
                PropertyEnumParam thisParam = (result as PropertyEnumParam);

                if (thisParam != null)
                {
                    // add the items within thie XML / ddl for a EnumParam
                    thisParam.Tables = this.Items;

                    // return goog parser
                    return result;
                }
            }

            // just illegal xml.
            return null;

        }

        #endregion // Public Methods
    }
}
