/*
 * Reads a unit relation node whose params attribute has the form unit:name,name. It resolves both
 * sides against a list of already parsed Params with Param.Find: ParserUnitParam returns the unit
 * parameter, and ParseRelatedParams returns the parameters it relates to.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using VALDENOR.FieldBus.HARTDD.Parser.Common;

namespace VALDENOR.FieldBus.HARTDD.Parser.Xml
{
    internal class XmlUnitRelation : XmlDDNode
    {
        public XmlUnitRelation(XmlNode node)
            : base(node)
        {
        }

        public virtual string Name
        {
            get
            {
                // A missing or null name attribute gives an empty string.
                XmlAttribute att = Node.Attributes["name"];
                if (att != null && att.Value != null)
                    return att.Value;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets the unit name related to the params.
        /// </summary>
        public string UnitName
        {
            get
            {
                int index = 0;
                // The params attribute must be present, since it is read without a null check; for
                // "u : a, b" the trimmed part before the first colon is "u", and without a colon
                // the result is empty.
                string paramStr = Node.Attributes["params"].Value.Trim();
                if ((index = paramStr.IndexOf(':')) >= 0)
                {//找到符合的paramName
                    return paramStr.Substring(0, index).Trim();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 查询关联的参数名称
        /// </summary>
        public string[] RelatedNames
        {
            get
            {
                int index = 0;
                string paramStr = Node.Attributes["params"].Value.Trim();
                if ((index = paramStr.IndexOf(':')) >= 0)
                {
                    // Entries are not trimmed, so "u : a, b" gives " a" and " b"; a missing colon
                    // gives null.
                    string relatedNamesStr = paramStr.Substring(index + 1);
                    string[] relatedNames = relatedNamesStr.Split(new char[] { ',' });
                    return relatedNames;
                }
                return null;
            }
        }

        public Param ParserUnitParam(List<Param> paramList)
        {
            if (Node == null) return null;

            string unitName = UnitName;
            // An empty unit name is still passed to Param.Find.
            return Param.Find(paramList, unitName);
        }

        public List<Param> ParseRelatedParams(List<Param> paramList)
        {
            if (Node == null) return null;

            string[] relatedNames = RelatedNames;
            if (relatedNames == null) return null;

            List<Param> relatedParams = new List<Param>(relatedNames.Length);
            Param param;
            foreach (string relatedName in relatedNames)
            {
                param = Param.Find(paramList, relatedName);
                // Names that Find cannot resolve are left out, so the list may be shorter than
                // RelatedNames.
                if (param != null)
                    relatedParams.Add(param);
            }
            return relatedParams;
        }
    }
}
