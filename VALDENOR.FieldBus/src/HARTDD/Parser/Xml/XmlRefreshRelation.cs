/*
 * Reads a refresh-relation node whose params attribute has the form left:right, each side a
 * comma-separated list of parameter names, and resolves those names against a list of Param
 * objects. The left side gives the relation parameters and the right side the related ones; Name
 * comes from the name attribute.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using VALDENOR.FieldBus.HARTDD.Parser.Common;

namespace VALDENOR.FieldBus.HARTDD.Parser.Xml
{
    /// <summary>
    /// 表示組態檔Variable節點中的Refresh Relation節點
    /// </summary>
    internal class XmlRefreshRelation : XmlDDNode
    {
        #region 建構

        public XmlRefreshRelation(XmlNode node)
            : base(node)
        {
        }

        #endregion

        #region 屬性

        public virtual string Name
        {
            get
            {
                // Empty string when the name attribute is missing.
                XmlAttribute attr = Node.Attributes["name"];
                if (attr != null && attr.Value != null) return attr.Value;
                else return string.Empty;
            }
        }

        public string[] RelationNames
        {
            get
            {
                int i = 0;
                // The params attribute must exist, or this throws. The text is split at its first
                // colon, so P1,P2:P3 gives {P1, P2}, and text without a colon gives null. Items
                // are not trimmed, so spaces after commas stay in the names.
                string value = Node.Attributes["params"].Value.Trim();
                if ((i = value.IndexOf(':')) >= 0)
                {
                    string left = value.Substring(0, i);
                    return left.Split(new char[] { ',' });
                }

                return null;
            }
        }

        public string[] RelatedNames
        {
            get
            {
                int i = 0;
                string value = Node.Attributes["params"].Value.Trim();
                if ((i = value.IndexOf(':')) >= 0)
                {
                    // Everything after the first colon, so P1,P2:P3 gives {P3}; any later colon
                    // stays inside the last name.
                    string right = value.Substring(i + 1);
                    return right.Split(new char[] { ',' });
                }

                return null;
            }
        }
        #endregion

        #region 公用方法

        /// <summary>
        /// 解析組態檔中關係節點的被依靠變量
        /// </summary>
        /// <param name="paramList"></param>
        /// <returns></returns>
        public List<Param> ParserRelationParams(List<Param> paramList)
        {
            if (Node == null) return null;

            string[] names = RelationNames;
            // Null when there is no node or no colon; names with no matching Param are dropped and
            // the rest keep their order.
            if (names == null) return null;

            List<Param> result = new List<Param>(names.Length);
            foreach (string name in names)
            {
                Param param = Param.Find(paramList, name);
                if (param != null) result.Add(param);
            }

            return result;
        }

        /// <summary>
        /// 解析組態檔中關係節點的依靠變量
        /// </summary>
        /// <param name="paramList"></param>
        /// <returns></returns>
        public List<Param> ParseRelatedParams(List<Param> paramList)
        {
            if (Node == null) return null;

            string[] names = RelatedNames;
            // Same as ParserRelationParams, but for the names to the right of the colon.
            if (names == null) return null;

            List<Param> result = new List<Param>(names.Length);
            foreach (string name in names)
            {
                Param param = Param.Find(paramList, name);
                if (param != null) result.Add(param);
            }

            return result;
        }
        #endregion
    }
}
