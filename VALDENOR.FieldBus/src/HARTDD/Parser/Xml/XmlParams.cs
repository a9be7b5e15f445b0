/*
 * Turns the PARAM children of a parameters XML node into Param objects, each one through
 * XmlParam.GetXmlParam and its Parse.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using VALDENOR.FieldBus.HARTDD.Parser.Common;

namespace VALDENOR.FieldBus.HARTDD.Parser.Xml
{
    internal class XmlParams : XmlDDNode
    {
        public XmlParams(XmlNode node)
            : base(node)
        {
        }

        public static List<Param> Parse(XmlParams xmlParams)
        {
            // Null comes back for a missing node or when there are no PARAM children; otherwise
            // the list may still be empty if every child was skipped.
            if (xmlParams == null || xmlParams.Node == null) return null;
            else
            {
                XmlNodeList nodeList = xmlParams.Node.SelectNodes(@"./PARAM");
                if (nodeList == null || nodeList.Count == 0) return null;
                else
                {
                    List<Param> paramList = new List<Param>(nodeList.Count);
                    XmlParam xmlParam;
                    Param param;
                    foreach (XmlNode paramNode in nodeList)
                    {
                        // Children that give no XmlParam or no Param are skipped without error.
                        xmlParam = XmlParam.GetXmlParam(paramNode);
                        if (xmlParam != null)
                        {
                            param = xmlParam.Parse();
                            if (param != null)
                                paramList.Add(param);
                        }
                    }
                    return paramList;
                }
            }
        }
    }
}
