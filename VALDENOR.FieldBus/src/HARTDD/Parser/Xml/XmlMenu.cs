using System;
using System.Collections.Generic;
using System.Xml;
using VALDENOR.FieldBus.HARTDD.Parser.Common;

namespace VALDENOR.FieldBus.HARTDD.Parser.Xml
{
    /// <summary>
    /// Reads the MENUS element: nested ITEM elements, each &lt;ITEM type="Menu|Param" name="..."
    /// label="..." command="..."/&gt;. Param items carry their Param in Tag.
    /// </summary>
    internal class XmlMenu : XmlDDNode
    {
        public XmlMenu(XmlNode node)
            : base(node)
        {
        }

        /// <summary>
        /// The MENUS node to read: the first of the list, or null.
        /// </summary>
        public static XmlNode GetXmlNode(XmlNodeList menusNodes)
        {
            if (menusNodes == null || menusNodes.Count == 0) return null;
            return menusNodes[0];
        }

        /// <summary>
        /// The root menu (named "Root") with the whole tree below it; null without a node.
        /// </summary>
        public static HartMenu Parse(XmlMenu menu, List<Param> paramList)
        {
            if (menu == null || menu.Node == null) return null;
            return new HartMenu("Root", "Root", MenuType.Menu, ParseItems(menu.Node, paramList));
        }

        private static List<HartMenu> ParseItems(XmlNode parent, List<Param> paramList)
        {
            List<HartMenu> items = new List<HartMenu>();
            foreach (XmlNode node in parent.SelectNodes("./ITEM"))
            {
                XmlAttribute nameAttr = node.Attributes["name"];
                if (nameAttr == null)
                    continue;
                XmlAttribute labelAttr = node.Attributes["label"];
                XmlAttribute typeAttr = node.Attributes["type"];
                string label = labelAttr != null ? labelAttr.Value : nameAttr.Value;

                HartMenu item;
                if (typeAttr != null && typeAttr.Value.Trim().Equals("Param", StringComparison.OrdinalIgnoreCase))
                {
                    item = new HartMenu(nameAttr.Value, label, MenuType.Param);
                    item.Tag = Param.Find(paramList, nameAttr.Value);
                }
                else
                {
                    item = new HartMenu(nameAttr.Value, label, MenuType.Menu, ParseItems(node, paramList));
                }

                ushort command;
                XmlAttribute cmdAttr = node.Attributes["command"];
                if (cmdAttr != null && ushort.TryParse(cmdAttr.Value.Trim(), out command))
                    item.CommandNumber = command;
                items.Add(item);
            }
            return items;
        }
    }
}
