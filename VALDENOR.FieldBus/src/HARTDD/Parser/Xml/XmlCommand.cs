/*
 * Wraps one command node of an XML device description and reads its name, number, operation and
 * logic attributes and its REQUEST, REPLY and RESPONSE_CODES children, falling back to defaults
 * when they are missing. Each getter reads the XML again on every call. Parse puts these values
 * together into a HARTCommand, or a HARTSpecialLogicCommand for special logic. It matches each
 * comma-separated request and reply entry by name against the caller's parameter list, and drops
 * entries that have no match.
 */
using System;
using System.Xml;
using System.Collections.Generic;

namespace VALDENOR.FieldBus.HARTDD.Parser.Xml
{
    using Common;

    internal class XmlCommand : XmlDDNode
    {
        public XmlCommand(XmlNode node)
            : base(node)
        {
        }

        public virtual string Name
        {
            get
            {
                XmlAttribute attr = Node.Attributes["name"];
                if (attr != null && attr.Value != null)
                    return attr.Value;

                return string.Empty;
            }
        }

        /// <summary>
        /// Returns -1 when the attribute is missing or is not a valid short; for example, "70000"
        /// overflows, short.Parse throws, and the catch falls through to -1.
        /// </summary>
        public virtual short Number
        {
            get
            {
                XmlAttribute attr = Node.Attributes["number"];
                if (attr != null)
                    try
                    {
                        return short.Parse(attr.Value);
                    }
                    catch
                    {

                    }

                return -1;
            }
        }

        /// <summary>
        /// Matching ignores case and surrounding spaces, so " W " gives Write; a missing or
        /// unrecognised value gives Read.
        /// </summary>
        public virtual OperationTypes Operation
        {
            get
            {
                XmlAttribute attr = Node.Attributes["operation"];
                if (attr != null && attr.Value != null)
                {
                    switch (attr.Value.ToLower().Trim())
                    {
                        case "r":
                        case "read":
                            return OperationTypes.Read;
                        case "w":
                        case "write":
                            return OperationTypes.Write;
                        case "c":
                        case "command":
                            return OperationTypes.Command;
                        default:
                            break;
                    }
                }

                return OperationTypes.Read;
            }
        }

        /// <summary>
        /// Any value other than "s" or "special" gives Common, including a missing attribute.
        /// </summary>
        public virtual LogicTypes Logic
        {
            get
            {
                XmlAttribute attr = Node.Attributes["logic"];
                if (attr != null && attr.Value != null)
                {
                    switch (attr.Value.ToLower().Trim())
                    {
                        case "s":
                        case "special":
                            return LogicTypes.Special;
                        case "c":
                        case "common":
                            return LogicTypes.Common;
                        default:
                            return LogicTypes.Common;
                    }
                }
                else
                    return LogicTypes.Common;
            }
        }

        /// <summary>
        /// Splits on commas without trimming, so "a, b" gives "a" and " b", and ",," leaves empty
        /// entries that Parse skips. Returns null, not an empty array, when the element is absent
        /// or its text is empty.
        /// </summary>
        public virtual string[] Request
        {
            get
            {
                XmlNode reqNode = Node.SelectSingleNode("REQUEST");
                if (reqNode == null || string.IsNullOrEmpty(reqNode.InnerText))
                    return null;

                string txt = reqNode.InnerText;
                return txt.Split(new char[1] { ',' });
            }
        }

        public virtual string[] Reply
        {
            get
            {
                XmlNode repNode = Node.SelectSingleNode("REPLY");
                if (repNode == null || string.IsNullOrEmpty(repNode.InnerText))
                    return null;

                string txt = repNode.InnerText;
                return txt.Split(new char[1] { ',' });
            }
        }

        /// <summary>
        /// A CODE node whose XmlResponseCode.Parse returns null is left out, so the list can be
        /// shorter than the node count.
        /// </summary>
        public virtual List<ResponseCode> ResponseCodes
        {
            get
            {
                XmlNodeList nodeList = Node.SelectNodes("RESPONSE_CODES/CODE");
                if (nodeList != null)
                {
                    List<ResponseCode> ret = new List<ResponseCode>(nodeList.Count);
                    foreach (XmlNode cNode in nodeList)
                    {
                        ResponseCode code = new XmlResponseCode(cNode).Parse();
                        if (code != null)
                            ret.Add(code);
                    }

                    return ret;
                }

                return null;
            }
        }

        public virtual HARTCommand Parse(List<Param> paramList)
        {
            if (Node == null)
                return null;

            short cNo = Number;
            // A negative number, whether missing or unparseable, is allowed only for special
            // logic; a common command without a valid number yields null.
            if (cNo < 0 && Logic != LogicTypes.Special) // not special command, have no number property!
                return null;

            int idx = -1;
            int idx2 = -1;
            List<DataItem> request = null;
            List<DataItem> reply = null;

            string[] reqs = Request;
            if (reqs != null && reqs.Length != 0)
            {
                request = new List<DataItem>(reqs.Length);
                string param;
                for (int i = 0; i < reqs.Length; i++)
                {
                    // Entries containing '<' are skipped before any lookup.
                    param = reqs[i];
                    if (string.IsNullOrEmpty(param))
                        continue;

                    // use enum value
                    if ((idx = param.IndexOf('<')) >= 0)
                        continue;

                    // bit-enum or bit-data
                    if ((idx = param.IndexOf('(')) >= 0)
                    {
                        int infoIdx = -1;
                        // For an entry like "status(info)", only the text before '(' is looked up;
                        // if "info" appears between the brackets, ignoring case, an InfoDataItem
                        // is added instead of a DataItem.
                        Param p = Param.Find(paramList, param.Substring(0, idx));
                        if (p != null)
                        {
                            // With no closing ')', infoIdx stays -1 and a plain DataItem is added.
                            idx2 = param.IndexOf(')', idx);
                            if (idx2 >= 0)
                            {
                                infoIdx = param.IndexOf("info", (idx + 1), (idx2 - idx - 1), StringComparison.OrdinalIgnoreCase);
                            }

                            if (infoIdx >= 0)
                                request.Add(new InfoDataItem(p));
                            else
                                request.Add(new DataItem(p));
                        }

                        // A bracketed entry whose name is not found is dropped; it is not looked
                        // up again as a plain name.
                        continue;
                    }

                    // normal param
                    Param p2 = Param.Find(paramList, param);
                    if (p2 != null)
                    {
                        request.Add(new DataItem(p2));
                    }
                }
            }

            string[] reps = Reply;
            if (reps != null && reps.Length != 0)
            {
                // Unlike the request list, reply entries containing '<' or '(' are skipped
                // entirely, so bit entries never reach the reply list.
                reply = new List<DataItem>(reps.Length);
                string param;
                for (int i = 0; i < reps.Length; i++)
                {
                    param = reps[i];
                    if (string.IsNullOrEmpty(param))
                        continue;

                    // use enum value
                    if ((idx = param.IndexOf('<')) >= 0)
                        continue;

                    // bit-enum or bit-data
                    if ((idx = param.IndexOf('(')) >= 0)
                        continue;

                    // normal param
                    Param p = Param.Find(paramList, param);
                    // Names not found in paramList are dropped silently, so reply can hold fewer
                    // items than entries. It stays null when there is no REPLY element.
                    if (p != null)
                    {
                        reply.Add(new DataItem(p));
                    }
                }
            }


            // The ushort cast is reached only for common logic, where the earlier check guarantees
            // cNo >= 0. Special commands take no number.
            if (Logic == LogicTypes.Special)
                return new HARTSpecialLogicCommand(Name, Operation, Logic, request, reply, ResponseCodes);
            else
                return new HARTCommand(Name, (ushort)cNo, Operation, Logic, request, reply, ResponseCodes);
        }
    }
}
