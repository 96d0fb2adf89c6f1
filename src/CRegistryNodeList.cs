using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace ELDENIA.ADK
{
	/// <summary>
	/// The registry elements that a query found.
	/// </summary>
	public class CRegistryNodeList : IEnumerable<ELDENIA.ADK.CRegistryNode>
	{
		private readonly XmlNodeList m_Nodes;

		internal CRegistryNodeList(XmlNodeList nodes)
		{
			m_Nodes = nodes;
		}

		public IEnumerator<CRegistryNode> GetEnumerator()
		{
			// Matches that are not elements, such as text or attribute nodes, are skipped, so
			// there can be fewer items than the query matched.
			return m_Nodes.Cast<XmlNode>().Select(CRegistryNode.From).Where(n => n != null).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}
