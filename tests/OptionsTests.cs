using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ELDENIA.ADK.UI.Commands;
using ELDENIA.ADK.UI.Services;
using Xunit;

namespace ELDENIA.ADK.UI.Tests
{
	public class OptionsTests
	{
		/// <summary>
		/// Depth-first: a control is tested before its children. Returns null when nothing matches.
		/// </summary>
		private static T Find<T>(Control parent, Func<T, bool> match) where T : Control
		{
			foreach (Control c in parent.Controls)
			{
				T found = c as T;
				if (found != null && match(found))
					return found;
				found = Find(c, match);
				if (found != null)
					return found;
			}
			return null;
		}

		[Fact]
		public void OptionsDialogOkSavesThePanelsAndTellsTheListeners()
		{
			new ApplicationCommands(new string[0]);
			CServiceManager manager = null;
			UiTestHelper.RunClosingBoxes(() => manager = new CServiceManager());
			try
			{
				CUserPreferencesService preferences = CUserPreferencesService.Instance;
				string updated = null;
				// Only the first group reported is kept.
				preferences.OptionItemsGroupUpdated += (s, e) => updated = updated ?? e.OptionItemsGroup;
				bool before = (bool)preferences.GetOptionItem("Environment/Settings/ShowStatusBar");
				// This option has no control on the panel, so OK must leave it as set here.
				preferences.SetOptionItem("Environment/Settings/LastLoadedDocumentPath", "/tmp/last.a23");

				UiTestHelper.RunClosingBoxes(() =>
				{
					using (OptionsDialog dialog = new OptionsDialog { SelectedOptionTopic = "Environment/Settings" })
					{
						dialog.Show();
						CheckBox showStatusBar = Find<CheckBox>(dialog, c => c.Name == "m_ShowStatusBar");
						// Toggled, so the save changes the value whatever it was before.
						showStatusBar.Checked = !showStatusBar.Checked;
						Find<Button>(dialog, b => b.DialogResult == DialogResult.OK).PerformClick();
						Assert.Equal("Environment/Settings", dialog.SelectedOptionTopic);
					}
				});

				Assert.Equal(!before, (bool)preferences.GetOptionItem("Environment/Settings/ShowStatusBar"));
				// the option without a control keeps its value
				Assert.Equal("/tmp/last.a23", preferences.GetOptionItem("Environment/Settings/LastLoadedDocumentPath"));
				Assert.NotNull(updated);
			}
			finally
			{
				UiTestHelper.RunClosingBoxes(() => manager.Dispose());
			}
		}

		[Fact]
		public void ResetRecentListLeavesTheOpenSolutionAloneInTheStartPagesList()
		{
			DocumentTests.WithServices(folder =>
			{
				// The recent list of the Solution package, which the start page shows.
				RecentFilesList solutions = ApplicationServiceProvider.Instance.RecentFilesProcessors.Single(p => p.PackageId == "Solution").RecentFiles;
				solutions.AddRecentFile(new RecentFile("/docs/old.sol"));
				FileInfo solution = DocumentDataAccessPort.CreateIntegrationDocument(DocumentTests.WriteDocument(folder, "native.a23", "2.0", ""));
				// Opened so that it counts as the current solution during the reset.
				Assert.True(DocumentTests.OpenBehindLicenceCheck(CDataAccessServiceProvider.Instance.IntegrationPort, solution));

				using (OptionsDialog dialog = new OptionsDialog { SelectedOptionTopic = "Environment/Settings" })
				{
					dialog.Show();
					Find<Button>(dialog, b => b.Name == "m_ResetRecentDocuments").PerformClick();
				}
				// The reset drops old.sol and keeps only the open solution.
				Assert.Equal(1, solutions.Count);
				Assert.Equal(solution.FullName, solutions[0].Name);
			});
		}

		class CheckPanel : OptionsPanel
		{
			public readonly CheckBox Box = new CheckBox { Name = "box" };

			public CheckPanel()
			{
				Controls.Add(Box);
			}

			public override OptionItemInfo[] OptionItems
			{
				get { return new[] { new OptionItemInfo(Box, "Flag", true) }; }
			}
		}

		[Fact]
		public void PanelReloadStaysCleanAndBadInputIsRefused()
		{
			CheckPanel panel = new CheckPanel();
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<topic id='T'><item id='Flag' dataType='Bool' value='False'/></topic>");
			int dirty = 0;
			panel.Dirty += delegate { dirty++; };

			panel.LoadItems(doc.DocumentElement);
			panel.LoadItems(doc.DocumentElement);
			// Loading, twice even, raises no Dirty.
			Assert.Equal(0, dirty);
			Assert.False(panel.Box.Checked);
			panel.Box.Checked = true;
			Assert.Equal(1, dirty);

			// A null topic returns false and reports in a box, which is closed.
			UiTestHelper.RunClosingBoxes(() => Assert.False(panel.LoadItems(null)));
			panel.RestoreEnabledStatusForPanelControls();
		}

		[Fact]
		public void TopicTreeSelectsTheFirstPageAndCollapsesOtherBranches()
		{
			TreeView tree = new TreeView();
			TreeNode env = tree.Nodes.Add("Environment"), empty = tree.Nodes.Add("Empty");
			new PropertyNodeInfo(env);
			new PropertyNodeInfo(empty);
			TreeNode sub = env.Nodes.Add("Sub");
			new PropertyNodeInfo(sub);
			new PropertyNodeInfo(sub.Nodes.Add("Deep"), typeof(string));
			new PropertyNodeInfo(env.Nodes.Add("Settings"), typeof(int));
			sub.Expand();

			Type selected = null;
			((PropertyNodeInfo)empty.Tag).MakeSelected(ref selected);
			Assert.Null(selected);
			((PropertyNodeInfo)env.Tag).MakeSelected(ref selected);
			// Deep under Sub has a page too, yet Settings is chosen, and Sub, though expanded, is
			// collapsed.
			Assert.Equal(typeof(int), selected);
			Assert.False(sub.IsExpanded);
		}
	}
}
