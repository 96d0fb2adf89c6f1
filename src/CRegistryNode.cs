using System;
using System.Linq;
using System.Xml;

namespace ELDENIA.ADK
{
	/// <summary>
	/// An element of the registry.
	/// </summary>
	public class CRegistryNode
	{
		/// <summary>
		/// Only elements are wrapped: From returns null for every other kind of node.
		/// </summary>
		private readonly XmlNode m_Node;

		internal CRegistryNode(XmlNode node)
		{
			m_Node = node;
			Attributes = new CRegistryNodeAttributes(node);
		}

		/// <summary>
		/// The node of an XML node; null for none.
		/// </summary>
		internal static CRegistryNode From(XmlNode node)
		{
			// The document element's parent is the XmlDocument itself, so ParentNode of the root
			// gives null.
			return node is XmlElement ? new CRegistryNode(node) : null;
		}

		public CRegistryNode ParentNode
		{
			get { return From(m_Node.ParentNode); }
		}

		public string Name
		{
			get { return m_Node.Name; }
		}

		public CRegistryNodeAttributes Attributes { get; private set; }

		public CRegistryNodeList SelectNodes(string xpath)
		{
			return new CRegistryNodeList(m_Node.SelectNodes(xpath));
		}

		/// <summary>
		/// The texts of the child elements of the name.
		/// </summary>
		public string[] GetChildrenListValues(string childName)
		{
			// childName is an XPath relative to this element; when nothing matches the array is
			// empty.
			return m_Node.SelectNodes(childName).Cast<XmlNode>().Select(n => n.InnerText).ToArray();
		}
	}

	/// <summary>
	/// The attributes of a registry element by name; null for an absent one.
	/// </summary>
	public class CRegistryNodeAttributes
	{
		private readonly XmlNode m_Node;

		internal CRegistryNodeAttributes(XmlNode node)
		{
			m_Node = node;
		}

		public string this[string name]
		{
			get
			{
				// Nodes other than elements have no attribute collection.
				XmlAttribute attribute = m_Node.Attributes == null ? null : m_Node.Attributes[name];
				return attribute == null ? null : attribute.Value;
			}
		}
	}
}
