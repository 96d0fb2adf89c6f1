/*
 * Holds one read-only package mode: its id, display name, default flag and owning package id. A
 * mode is built either from a registry node or as the shared Empty placeholder.
 */
using ELDENIA.ADK.UI.Registration;

namespace ELDENIA.ADK.UI.Services
{
	/// <summary>
	/// Package mode definition.
	/// </summary>
	public class Mode
	{
		private static Mode _emptyMode;

		private string m_id;
		private string m_displayName;
		private bool m_default;
		private string m_package;

		private Mode(string Id, string displayName, bool isDefault)
		{
			m_id = Id;
			m_displayName = displayName;
			m_default = isDefault;
		}

		public static Mode Empty
		{
			get
			{
				if (_emptyMode == null)
					_emptyMode = new Mode("NULL_MODE", "", true);
				return _emptyMode;
			}
		}

		public static Mode FromRegistryNode(CRegistryNode node)
		{
			// A missing default attribute counts as false, and text that bool.Parse cannot read
			// throws.
			Mode mode = new Mode(node.Attributes["id"], node.Attributes["name"], bool.Parse(node.Attributes["default"] ?? "false"));
			// The mode node sits two levels under its package node, so the grandparent's id
			// becomes PackageId; Empty leaves it null.
			mode.m_package = node.ParentNode.ParentNode.Attributes["id"];
			return mode;
		}

		public string Id
		{
			get
			{
				return m_id;
			}
		}

		public string DisplayName
		{
			get
			{
				return m_displayName;
			}
		}

		public bool Default
		{
			get
			{
				return m_default;
			}
		}

		public string PackageId
		{
			get
			{
				return m_package;
			}
		}
	}
}
