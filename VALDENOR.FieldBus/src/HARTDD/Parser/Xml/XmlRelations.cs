/*
 * Links already-parsed HARTDD parameters to one another from the RELATION child elements of an XML
 * relations node. XmlDDNode keeps the XmlNode given at construction, and XmlRelations wraps the
 * relations element so the static ParseAndLink can walk it. Unit relations give a unit parameter
 * its list of related params and point each of them back at it. Refresh relations set the related
 * list on each trigger param. The only result is these changes to Param objects in paramList.
 */
using System;
using System.Collections.Generic;
using System.Xml;


namespace VALDENOR.FieldBus.HARTDD.Parser.Xml
{
    /// <summary>
    /// 基础类型，定义了Node访问属性
    /// </summary>
    public abstract class XmlDDNode
    {
        /// <summary>
        /// 节点
        /// </summary>
        public XmlNode Node
        {
            get
            {
                return m_Node;
            }
        }        
        /// <summary>
        /// Set only by the constructor and may be null, which ParseAndLink treats as nothing to
        /// link.
        /// </summary>
        private XmlNode m_Node = null;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="node"></param>
        public XmlDDNode(XmlNode node)
        {
            m_Node = node;
        }
    }
    
    /// <summary>
    /// 解析Imp的Relations
    /// </summary>
    internal class XmlRelations : XmlDDNode
    {
        public XmlRelations(XmlNode node)
            : base(node)
        { }

        public static void ParseAndLink(XmlRelations relations, List<VALDENOR.FieldBus.HARTDD.Parser.Common.Param> paramList)
        {
            // Relations resolve only to params already in the list, so empty or null input returns
            // with nothing changed.
            if (relations == null || relations.Node == null || paramList == null || paramList.Count==0) return;

            // Selects direct RELATION children only, not deeper descendants.
            XmlNodeList nodes = relations.Node.SelectNodes("./RELATION");

            if (nodes != null && nodes.Count > 0)
            {
                foreach (XmlNode node in nodes)
                {
                    // Each RELATION must carry a type attribute; it is lowercased and trimmed, so
                    // "Unit " matches, and types other than unit and refresh are ignored.
                    if (node.Attributes["type"].Value.ToLower().Trim() == "unit")
                    {
                        XmlUnitRelation unitRelation = new XmlUnitRelation(node);

                        VALDENOR.FieldBus.HARTDD.Parser.Common.Param unitParam = unitRelation.ParserUnitParam(paramList);
                        // An unresolved unit param skips the whole relation.
                        if (unitParam != null)
                        {
                            List<VALDENOR.FieldBus.HARTDD.Parser.Common.Param> unitRelatedParams = unitRelation.ParseRelatedParams(paramList);
                            if (unitRelatedParams != null)
                            {
                                // Replaces any list set by an earlier relation, and the loop below
                                // adds the back-link from each related param.
                                unitParam.UnitRelatedParams = unitRelatedParams;
                                foreach (VALDENOR.FieldBus.HARTDD.Parser.Common.Param param in unitRelatedParams)
                                {
                                    param.UnitParam = unitParam;
                                }
                            }
                        }
                    }
                    else if (node.Attributes["type"].Value.ToLower().Trim() == "refresh")
                    {
                        XmlRefreshRelation refreshRelation = new XmlRefreshRelation(node);
                        List<VALDENOR.FieldBus.HARTDD.Parser.Common.Param> triggerParams = refreshRelation.ParserRelationParams(paramList);
                        if (triggerParams != null)
                        {
                            foreach (VALDENOR.FieldBus.HARTDD.Parser.Common.Param triggerParam in triggerParams)
                            {
                                // Re-parsed for every trigger and replaces its earlier list;
                                // unlike unit relations, the related params get no back-link.
                                List<VALDENOR.FieldBus.HARTDD.Parser.Common.Param> refreshRelatedParams = refreshRelation.ParseRelatedParams(paramList);
                                if (refreshRelatedParams != null)
                                {
                                    triggerParam.RefreshRelatedParams = refreshRelatedParams;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
