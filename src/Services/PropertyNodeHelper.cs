/*
 * Attaches a PropertyNodeInfo to a TreeNode through its Tag, either as a folder or as a leaf
 * carrying a panel Type, and drives tree selection through image indexes. Selecting a leaf reports
 * its panel type, resets every icon, gives its ancestors index 2 and expands them, then collapses
 * every node whose index is not 2. Every node these walks touch must carry a PropertyNodeInfo Tag.
 */
using System;
using System.Windows.Forms;
using ELDENIA.ADK.UI.Layouts;

namespace ELDENIA.ADK.UI.Services
{
	public class PropertyNodeInfo
	{
		public PropertyNodeInfo(TreeNode node)
		{
			IsFolderNode = true;
			InitPropertyNodeInfo(node);
		}
		/// <summary>
		/// A null panel type turns the node into a folder.
		/// </summary>
		public PropertyNodeInfo(TreeNode node, Type panelType)
		{
			PanelType = panelType;
			IsFolderNode = false;
			if (panelType == null)
				IsFolderNode = true;
			InitPropertyNodeInfo(node);
		}

		private void InitPropertyNodeInfo(TreeNode node)
		{
			Node = node;
			Node.Tag = this;
			if (IsFolderNode)
			{
				Node.ImageIndex = 1;
				Node.SelectedImageIndex = 2;
			}
			else
			{
				Node.ImageIndex = 0;
				Node.SelectedImageIndex = 3;
			}
		}
		public void MakeSelected(ref Type panelType)
		{
			if (IsFolderNode)
			{
				foreach (TreeNode n in Node.Nodes)
				{
					PropertyNodeInfo info = (PropertyNodeInfo)n.Tag;
					if (!info.IsFolderNode)
					{
						info.MakeSelected(ref panelType);
						return;
					}
				}
				// With no leaf child, the first child, itself a folder, is descended into; an
				// empty folder leaves panelType unchanged.
				if (Node.Nodes.Count > 0)
					((PropertyNodeInfo)Node.Nodes[0].Tag).MakeSelected(ref panelType);
			}
			else
			{
				panelType = PanelType;
				foreach (TreeNode n in Node.TreeView.Nodes)
				{
					SetIconForNode(n);
				}
				Node.ImageIndex = 3;
				for (TreeNode p = Node.Parent; p != null; p = p.Parent)
				{
					p.ImageIndex = 2;
					p.Expand();
				}
				foreach (TreeNode n in Node.TreeView.Nodes)
				{
					CollapseNode(n);
				}
			}
		}
		private void CollapseNode(TreeNode n)
		{
			foreach (TreeNode node in n.Nodes)
			{
				CollapseNode(node);
			}
			if (n.ImageIndex != 2)
				n.Collapse();
		}
		private void SetIconForNode(TreeNode n)
		{
			PropertyNodeInfo info = (PropertyNodeInfo)n.Tag;
			if (info.IsFolderNode)
				n.ImageIndex = 1;
			else
				n.ImageIndex = 0;
			foreach (TreeNode node in n.Nodes)
			{
				SetIconForNode(node);
			}
		}
		public bool IsFolderNode;
		public TreeNode Node;
		public Type PanelType;

	}
}
