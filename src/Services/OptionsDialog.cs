using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace ELDENIA.ADK.UI.Services
{
	/// <summary>
	/// The Tools/Options dialog: the option topics of the registry as a tree, the panel of the selected topic beside it.
	/// OK saves the panels into the user preferences.
	/// </summary>
	public class OptionsDialog : Form
	{
		internal Hashtable m_EnabledStatusList = new Hashtable();
		private readonly TreeView m_Topics = new TreeView();
		private readonly Panel m_PanelHost = new Panel();
		private readonly Dictionary<string, OptionsPanel> m_Panels = new Dictionary<string, OptionsPanel>();
		private XmlDocument m_Options;
		private string m_SelectedTopic;
		private bool m_Dirty;

		public OptionsDialog()
		{
			ApplicationResourceReader resources = CServiceManager.Instance.ApplicationResourceReader;
			Text = resources.GetString("", "OptionsDialog.Text");
			Size = new Size(640, 420);
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			MinimizeBox = MaximizeBox = false;

			Button ok = new Button { Text = resources.GetString("", "General.Ok"), DialogResult = DialogResult.OK, Dock = DockStyle.Right };
			Button cancel = new Button { Text = resources.GetString("", "General.Cancel"), DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
			ok.Click += new EventHandler(OkClick);
			Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 30, Padding = new Padding(4) };
			buttons.Controls.AddRange(new Control[] { ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;

			m_Topics.Dock = DockStyle.Left;
			m_Topics.Width = 180;
			m_Topics.HideSelection = false;
			m_Topics.AfterSelect += new TreeViewEventHandler(TopicSelected);
			m_PanelHost.Dock = DockStyle.Fill;
			Controls.AddRange(new Control[] { m_PanelHost, m_Topics, buttons });

			LoadTopics();
		}

		/// <summary>
		/// The id of the topic shown ("Environment/Settings").
		/// </summary>
		public string SelectedOptionTopic
		{
			get { return m_SelectedTopic; }
			set { m_SelectedTopic = value; }
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Falls back to the first root topic when no topic id was set or it is not in the
			// tree. The id must therefore be set before the dialog loads.
			m_Topics.SelectedNode = FindNode(m_Topics.Nodes, m_SelectedTopic) ?? (m_Topics.Nodes.Count > 0 ? m_Topics.Nodes[0] : null);
		}

		/// <summary>
		/// Creates a panel for each registered topic and builds the tree of their paths.
		/// </summary>
		private void LoadTopics()
		{
			CRegistryNodeList topics = CRegistryServiceProvider.Instance.SelectNodes("//package/options/optionTopic");
			foreach (CRegistryNode topic in topics)
			{
				try
				{
					Type panelType = ReflectionHelper.GetTypeFromAssembly(topic.Attributes["assembly"], topic.Attributes["class"]);
					OptionsPanel panel = (OptionsPanel)ReflectionHelper.CreateInstance(panelType, null);
					// Panels hidden from the dialog get no node and are never loaded or saved.
					if (!panel.IsAccessibleInOptionsDialog)
						continue;
					panel.Dock = DockStyle.Fill;
					panel.Dirty += delegate { m_Dirty = true; };
					// A repeated topic id replaces the earlier panel in the dictionary.
					m_Panels[topic.Attributes["id"]] = panel;

					TreeNodeCollection nodes = m_Topics.Nodes;
					// Example: "Environment/Settings" gives a folder node keyed "Environment" and
					// a leaf keyed by the full id, labelled "Settings".
					string[] path = topic.Attributes["id"].Split('/');
					for (int i = 0; i < path.Length - 1; i++)
					{
						// Folders are looked up by segment name, so topics sharing a prefix share
						// the folder.
						TreeNode folder = nodes[path[i]] ?? nodes.Add(path[i], path[i]);
						if (folder.Tag == null)
							new PropertyNodeInfo(folder);
						nodes = folder.Nodes;
					}
					new PropertyNodeInfo(nodes.Add(topic.Attributes["id"], path[path.Length - 1]), panelType);
				}
				catch (Exception e)
				{
					CReports.ReportError(this, e);
				}
			}
			// Runs after every panel exists, so each one is filled from the preferences.
			ReLoadOptionsContent();
		}

		private static TreeNode FindNode(TreeNodeCollection nodes, string topicId)
		{
			// Find searches all levels by key. Leaf keys are full ids, while folder keys are just
			// their segment.
			TreeNode[] found = topicId == null ? new TreeNode[0] : nodes.Find(topicId, true);
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>
		/// The topic element of the preferences, created when missing.
		/// </summary>
		private XmlNode TopicNode(string topicId)
		{
			XmlNode node = m_Options.DocumentElement.SelectSingleNode("topic[@id='" + topicId + "']");
			// A missing topic element is appended, so every panel always loads from and saves into
			// an element.
			if (node == null)
			{
				node = m_Options.DocumentElement.AppendChild(m_Options.CreateElement("topic"));
				((XmlElement)node).SetAttribute("id", topicId);
			}
			return node;
		}

		/// <summary>
		/// Fills every panel again from the user preferences.
		/// </summary>
		public void ReLoadOptionsContent()
		{
			// Discards unsaved edits. The dirty flags are cleared after filling, so changes raised
			// while loading do not count as user edits.
			m_Options = new XmlDocument();
			m_Options.LoadXml(CUserPreferencesService.Instance.OptionsToXml);
			foreach (KeyValuePair<string, OptionsPanel> panel in m_Panels)
			{
				panel.Value.LoadItems(TopicNode(panel.Key));
				panel.Value.IsDirty = false;
			}
			m_Dirty = false;
		}

		private void TopicSelected(object sender, TreeViewEventArgs e)
		{
			Type panelType = null;
			((PropertyNodeInfo)e.Node.Tag).MakeSelected(ref panelType);
			// Only the panel whose type matches the node's type is shown. With no match, the host
			// keeps its current panel.
			foreach (KeyValuePair<string, OptionsPanel> panel in m_Panels)
				if (panel.Value.GetType() == panelType)
				{
					m_SelectedTopic = panel.Key;
					m_PanelHost.Controls.Clear();
					m_PanelHost.Controls.Add(panel.Value);
					panel.Value.RestoreEnabledStatusForPanelControls();
				}
		}

		/// <summary>
		/// Saves the changed panels and tells the listeners of each topic.
		/// </summary>
		private void OkClick(object sender, EventArgs e)
		{
			// With no Dirty event since the last load nothing is saved. The OK button's
			// DialogResult still closes the dialog.
			if (!m_Dirty)
				return;
			// Every panel is saved, not only changed ones. The whole options XML is written once,
			// then each topic's listeners are told.
			foreach (KeyValuePair<string, OptionsPanel> panel in m_Panels)
			{
				XmlNode node = TopicNode(panel.Key);
				panel.Value.SaveItems(ref node);
			}
			CUserPreferencesService.Instance.UpdateOptionsXml(m_Options.DocumentElement.InnerXml);
			foreach (string topicId in m_Panels.Keys)
				CUserPreferencesService.Instance.OnOptionItemsGroupUpdated(topicId);
		}
	}
}
