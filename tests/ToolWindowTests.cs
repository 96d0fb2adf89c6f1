using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using ELDENIA.ADK.UI.Commands;
using ELDENIA.ADK.UI.Navigation;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.ToolWindows;
using WindowStyles;
using Xunit;

namespace ELDENIA.ADK.UI.Tests
{
	/// <summary>
	/// ID is the type name, "SampleTool".
	/// </summary>
	public class SampleTool : ToolWindow
	{
		public SampleTool() : base(null) { }

		public void DockIn(DockingManager dockman)
		{
			// The area has to exist before SubscribeArea hooks the tool's visibility events to it.
			m_area = dockman.AddArea(ID, "Sample", new Bitmap(16, 16), this);
			SubscribeArea();
		}
	}

	public class OtherTool : ToolWindow
	{
		public OtherTool() : base(null) { }
	}

	/// <summary>
	/// A navigation service that records the segments it was asked for and succeeds for one object.
	/// </summary>
	public abstract class RecordingNavigation : INavigationService
	{
		public static readonly List<string> Calls = new List<string>();
		public string ID { get { return GetType().Name; } }
		public INavigationService ParentService { get { return null; } }
		public abstract NavigationServicePriority Priority { get; }
		public NavigationInfo CreateNavigationInfo(object targetObject) { return null; }

		public bool NavigateObject(NavigationInfo navigationInfo)
		{
			NavigationPathSegment segment = navigationInfo.NavigationPath;
			// Records "service:control:object:rule", and succeeds when the control is "ok" or the
			// object id is this type's name.
			Calls.Add(ID + ":" + segment.ControlID + ":" + segment.DataObjectID + ":" + navigationInfo.NavigationFailureRule);
			navigationInfo.MoveToNextSegment();
			return segment.ControlID == "ok" || segment.DataObjectID == ID;
		}
	}

	[ServiceProvider(ServiceStartup.Initialize)]
	public class LowNavigation : RecordingNavigation
	{
		public override NavigationServicePriority Priority { get { return NavigationServicePriority.Low; } }
	}

	[ServiceProvider(ServiceStartup.Initialize)]
	public class PreferredNavigation : RecordingNavigation
	{
		public override NavigationServicePriority Priority { get { return NavigationServicePriority.Preferred; } }
	}

	public class ToolWindowTests
	{
		/// <summary>
		/// Front and back are top-docked panels (20 and 30 high); front is brought to the front so
		/// boards loaded from a layout go behind it.
		/// </summary>
		private static DockingManager DockingForm(Form form, out Control front, out Control back)
		{
			form.IsMdiContainer = true;
			front = new Panel { Dock = DockStyle.Top, Height = 20 };
			back = new Panel { Dock = DockStyle.Top, Height = 30 };
			form.Controls.Add(front);
			front.BringToFront();
			form.Controls.Add(back);
			return new DockingManager { ParentForm = form, FrontControl = front, BackControl = back };
		}

		[Fact]
		public void ToolWindowsDockAsTabsOfOnePanelBesideTheMdiAreaAndHideAndShow()
		{
			using (Form form = new Form { Size = new Size(800, 600) })
			{
				Control front, back;
				DockingManager dockman = DockingForm(form, out front, out back);
				SampleTool tool = new SampleTool();
				List<string> changes = new List<string>();
				tool.ToolVisibleChanged += delegate { changes.Add(tool.IsToolVisible ? "shown" : "hidden"); };
				tool.DockIn(dockman);
				Label other = new Label();
				WindowArea otherArea = dockman.AddArea("other", "Other", null, other);
				form.Show();
				Application.DoEvents();

				WindowArea area = dockman.AllAreas["SampleTool"];
				WindowBoard board = area.ParentBoard;
				MdiClient mdi = form.Controls.OfType<MdiClient>().Single();
				Assert.Same(board, otherArea.ParentBoard);
				Assert.Same(form, board.ParentForm);
				// The board sits right of the MDI client and below the back panel, which spans the
				// client width.
				Assert.True(board.Left >= mdi.Right && board.Top >= back.Bottom && back.Width == form.ClientSize.Width);
				Assert.True(tool.IsToolVisible && tool.IsToolSelected);

				otherArea.ActivateArea();
				Assert.Same(otherArea, area.ParentTabArea.SelectedArea);
				Assert.False(tool.IsToolSelected);
				tool.HideTool();
				// Hiding twice raises one "hidden". The board stays visible while another area is
				// visible and hides with the last one.
				tool.HideTool();
				Assert.True(board.Visible);
				otherArea.HideArea();
				Assert.False(board.Visible);
				tool.ShowTool();
				Assert.True(board.Visible && tool.IsToolSelected);
				// Removing an area detaches its control; Clear hides the tool, which gives the
				// last "hidden".
				dockman.AllAreas.Remove(otherArea);
				Assert.Null(dockman.AllAreas["other"]);
				Assert.Null(other.Parent);
				dockman.AllAreas.Clear();
				Assert.Equal(new[] { "shown", "hidden", "shown", "hidden" }, changes);
				Assert.False(board.Visible);
			}
		}

		[Fact]
		public void DockingLayoutIsSavedAndRestored()
		{
			using (Form form = new Form())
			{
				Control front, back;
				DockingManager dockman = DockingForm(form, out front, out back);
				WindowArea one = dockman.AddArea("one", "One", null, new Label());
				WindowArea two = dockman.AddArea("two", "Two", null, new Label());
				WindowBoard board = one.ParentBoard;
				board.Width = 180;
				two.ActivateArea();
				one.HideArea();
				XmlDocument saved = new XmlDocument();
				// Saved with width 180, "two" selected and "one" hidden.
				saved.LoadXml(dockman.SaveLayoutToXmlNode().OuterXml);

				board.Width = 300;
				one.ActivateArea();
				dockman.LoadLayoutFromXmlNode(saved);
				Assert.Equal(180, board.Width);
				Assert.Same(two, two.ParentTabArea.SelectedArea);
				// Only visible areas get a tab.
				Assert.Equal(new[] { "Two" }, two.ParentTabArea.TabPages.Cast<TabPage>().Select(p => p.Text));

				// a second board from the layout; areas the layout names but the manager lacks are skipped
				XmlElement left = (XmlElement)saved.DocumentElement.AppendChild(saved.CreateElement("board"));
				left.SetAttribute("dock", "Left");
				left.SetAttribute("size", "120");
				left.SetAttribute("selected", "one");
				left.InnerXml = "<area id='one' visible='true'/><area id='gone' visible='true'/>";
				dockman.LoadLayoutFromXmlNode(saved);
				Assert.NotSame(board, one.ParentBoard);
				Assert.Equal(DockStyle.Left, one.ParentBoard.Dock);
				Assert.Same(one, one.ParentTabArea.SelectedArea);
				// The new board is placed behind the front panel.
				Assert.True(form.Controls.GetChildIndex(one.ParentBoard) > form.Controls.GetChildIndex(front));
			}
		}

		[Fact]
		public void ToolWindowsDictionaryFindsToolsByIdAndTypeAndTellsAddAndRemove()
		{
			ToolWindowsDictionary tools = new ToolWindowsDictionary();
			List<string> changes = new List<string>();
			tools.Added += value => changes.Add("+" + ((ToolWindow)value).ID);
			tools.Removed += value => changes.Add("-" + ((ToolWindow)value).ID);
			SampleTool sample = new SampleTool();
			OtherTool other = new OtherTool();
			tools.Add(sample, "Application");
			tools.Add(other, "Package");

			Assert.Same(other, tools["OtherTool"]);
			Assert.Same(sample, tools[typeof(SampleTool)]);
			Assert.Equal("Package", tools.GetItem("OtherTool", true).Package);
			Assert.Null(tools.GetItem("Missing", false));
			// A missing id gives null, or ArgumentException when asked to throw.
			Assert.Throws<ArgumentException>(() => tools.GetItem("Missing", true));
			tools.Remove(sample);
			Assert.False(tools.Contains(sample) || tools.Contains("SampleTool"));
			ToolWindowItem[] items = new ToolWindowItem[tools.Count];
			tools.CopyTo(items, 0);
			Assert.Equal(new[] { other }, items.Select(i => i.Tool));
			Assert.Equal(new[] { "+SampleTool", "+OtherTool", "-SampleTool" }, changes);
		}

		[Fact]
		public void StateViewerOfDebugStaysAccessibleWhenASampleDocumentOrASolutionLoads()
		{
			// "/debug" is needed for the StateViewer tool to exist.
			DocumentTests.WithServices(folder =>
			{
				CDataAccessServiceProvider data = CDataAccessServiceProvider.Instance;
				ToolWindow viewer = ToolWindowsServiceProvider.Instance.ToolWindows.GetItem("StateViewer", false).Tool;
				Assert.True(DocumentTests.OpenBehindLicenceCheck(data.DocumentPort, DocumentTests.WriteDocument(folder, "debug.a23", "2.0", "")));
				Assert.True(viewer.IsToolAccessible);
				data.DocumentPort.CloseDocument();
				Assert.True(DocumentTests.OpenBehindLicenceCheck(data.IntegrationPort, DocumentTests.WriteDocument(folder, "debug.sol", "2.0", "")));
				Assert.True(viewer.IsToolAccessible);
			}, "/debug");
		}

		[Fact]
		public void F1InAToolWindowHandsTheShippedHelpFileAndTheTopicToTheHelpViewer()
		{
			DocumentTests.WithServices(folder =>
			{
				// Mono's Help.ShowHelp runs the viewer that MONO_HELP_VIEWER names with "file::/topic"
				string viewer = Path.Combine(folder, "viewer"), shown = viewer + ".shown";
				// The script writes its first argument to "viewer.shown".
				File.WriteAllText(viewer, "#!/bin/sh\necho \"$1\" > \"$0.shown\"\n");
				// Process.Start needs the execute bit on the script.
				Process.Start("chmod", "+x " + viewer).WaitForExit();
				Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", viewer);
				HelpEventArgs help = new HelpEventArgs(Point.Empty);
				// OnHelpRequested is protected, so F1 is simulated through reflection.
				typeof(Control).GetMethod("OnHelpRequested", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(new SampleTool(), new object[] { help });
				// Cleared right away so later help requests do not run this script.
				Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", null);

				Assert.True(help.Handled);
				// The trailing newline from echo shows the file is complete.
				Assert.True(UiTestHelper.PumpUntil(() => File.Exists(shown) && File.ReadAllText(shown).EndsWith("\n")));
				string[] fileAndTopic = File.ReadAllText(shown).Trim().Split(new[] { "::/" }, StringSplitOptions.None);
				Assert.True(File.Exists(fileAndTopic[0]));
				// The topic is the tool's full type name plus ".htm".
				Assert.Equal(typeof(SampleTool).FullName + ".htm", fileAndTopic[1]);
			});
		}

		[Fact]
		public void NavigationPathsSplitIntoSegmentsAndObjectIdsAreRelative()
		{
			// A leading slash makes the path absolute; everything after "ObjectID=" is kept whole,
			// "=" included.
			NavigationInfo path = new NavigationInfo("/NavigationServiceProvider/ToolWindowsServiceProvider:StateViewer?ObjectID=a=b", NavigationFailureRule.ReturnDirectly);
			Assert.False(path.IsRelativeNavigationPath);
			Assert.Equal("NavigationServiceProvider", path.NavigationPath.NavigationServiceID);
			Assert.Null(path.NavigationPath.ControlID);
			Assert.Null(path.NavigationPath.PreviousSegment);
			// A bookmark stores the position; assigning it back rewinds.
			string start = path.NavigationPathBookmark;
			Assert.True(path.MoveToNextSegment());
			Assert.Equal("ToolWindowsServiceProvider", path.NavigationPath.NavigationServiceID);
			Assert.Equal("StateViewer", path.NavigationPath.ControlID);
			Assert.Equal("a=b", path.NavigationPath.DataObjectID);
			Assert.NotNull(path.NavigationPath.PreviousSegment);
			Assert.False(path.MoveToNextSegment());
			path.NavigationPathBookmark = start;
			Assert.Equal("NavigationServiceProvider", path.NavigationPath.NavigationServiceID);

			// Without a leading slash the path is relative: one segment holding the whole string
			// as the object id.
			NavigationInfo objectPath = new NavigationInfo("object/1", NavigationFailureRule.MoveToParentNavigationServices);
			Assert.True(objectPath.IsRelativeNavigationPath);
			Assert.Null(objectPath.NavigationPath.NavigationServiceID);
			Assert.Equal("object/1", objectPath.NavigationPath.DataObjectID);
			Assert.Null(objectPath.NavigationPath.NextSegment);
		}

		[Fact]
		public void NavigationGoesToTheNamedServiceOrElseToEveryServiceByPriority()
		{
			new ApplicationCommands(new string[0]);
			CServiceManager manager = null;
			UiTestHelper.RunClosingBoxes(() => manager = new CServiceManager());
			try
			{
				manager.RegisterServices(typeof(ToolWindowTests).Assembly, "Tests");
				Assert.NotNull(manager.Services[typeof(LowNavigation)]);
				Assert.NotNull(manager.Services[typeof(PreferredNavigation)]);
				NavigationServiceProvider navigation = new NavigationServiceProvider();
				// Calls is static and shared with other tests.
				RecordingNavigation.Calls.Clear();

				Assert.True(navigation.NavigateObject(new NavigationInfo("/NavigationServiceProvider/LowNavigation:ok", NavigationFailureRule.ReturnDirectly)));
				Assert.False(navigation.NavigateObject(new NavigationInfo("/Unknown/LowNavigation:ok", NavigationFailureRule.ReturnDirectly)));
				NavigationInfo objectPath = new NavigationInfo("LowNavigation", NavigationFailureRule.MoveToParentNavigationServices);
				Assert.True(navigation.NavigateObject(objectPath));
				Assert.False(navigation.NavigateObject(new NavigationInfo("nobody", NavigationFailureRule.ReturnDirectly)));

				// A named path goes only to its service, and an unknown root calls nobody. A
				// relative path goes to every service, Preferred before Low, until one succeeds.
				// The rule each service sees is ReturnDirectly, and the caller's rule is restored
				// afterwards.
				Assert.Equal(new[] { "LowNavigation:ok::ReturnDirectly", "PreferredNavigation::LowNavigation:ReturnDirectly", "LowNavigation::LowNavigation:ReturnDirectly",
					"PreferredNavigation::nobody:ReturnDirectly", "LowNavigation::nobody:ReturnDirectly" }, RecordingNavigation.Calls);
				Assert.Equal(NavigationFailureRule.MoveToParentNavigationServices, objectPath.NavigationFailureRule);
			}
			finally
			{
				UiTestHelper.RunClosingBoxes(() => manager.Dispose());
			}
		}
	}
}
