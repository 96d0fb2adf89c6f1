using System;
using System.Xml;

namespace ELDENIA.ADK.UI.Registration
{
	/// <summary>
	/// Answers XPath queries on the registry document (root applicationPackages, one package element per package).
	/// </summary>
	public class Registry
	{
		private readonly XmlDocument m_Document;

		/// <summary>
		/// The document comes from a subclass; this class only reads it.
		/// </summary>
		protected Registry(XmlDocument document)
		{
			m_Document = document;
		}

		public CRegistryNodeList SelectNodes(string xpath)
		{
			// SelectNodes returns an empty list when nothing matches, so callers get a list, never
			// null.
			return new CRegistryNodeList(m_Document.SelectNodes(xpath));
		}

		/// <summary>
		/// The first element found; null if none.
		/// </summary>
		public CRegistryNode SelectSingleNode(string xpath)
		{
			return CRegistryNode.From(m_Document.SelectSingleNode(xpath));
		}
	}
}
