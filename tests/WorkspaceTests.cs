using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ELDENIA.ADK.UI.Commands;
using ELDENIA.ADK.UI.Layouts;
using ELDENIA.ADK.UI.Macros;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.Workspace;
using Xunit;

namespace ELDENIA.ADK.UI.Tests
{
	public class WorkspaceTests
	{
		/// <summary>
		/// Starts the program's services with the command line; the manager is disposed after the test.
		/// </summary>
		internal static void WithManager(string[] args, Action<CServiceManager> test)
		{
			// Only the construction matters here; the instance is not kept.
			new ApplicationCommands(args);
			CServiceManager manager = null;
			UiTestHelper.RunClosingBoxes(() => manager = new CServiceManager());
			try
			{
				test(manager);
			}
			finally
			{
				// In finally so a failing test still shuts the services down; tests run one at a
				// time, as set by the assembly attribute, and each starts its own manager.
				UiTestHelper.RunClosingBoxes(() => manager.Dispose());
			}
		}

		/// <summary>
		/// Runs the action and returns the texts of the message boxes it showed, each closed as it shows.
		/// </summary>
		internal static List<string> Messages(Action action)
		{
			List<string> seen = new List<string>();
			// Unlike RunClosingBoxes, progress forms are closed too and nothing is traced.
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 20 };
			timer.Tick += delegate
			{
				foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
				{
					FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
					seen.Add(text == null ? form.Text : (string)text.GetValue(form));
					form.Close();
				}
			};
			timer.Start();
			try
			{
				action();
			}
			finally
			{
				timer.Dispose();
			}
			return seen;
		}

		private static string TempFile(string name)
		{
			// A fresh folder per call, so files written by one test never collide with another's.
			string folder = Path.Combine(Path.GetTempPath(), "adk-workspace-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return Path.Combine(folder, name);
		}

		private static object CallProtected(object target, string method, params object[] args)
		{
			// A missing method gives a null here and a NullReferenceException; an exception thrown
			// by the method arrives wrapped in a TargetInvocationException.
			return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
		}

		[Fact]
		public void HandWrittenScriptRunsItsBuiltInTagsAndRoundTrips()
		{
			// Expected order: v is "b", so case b shows the procedure's text, then callCase jumps
			// to c, which shows "c" and runs the default; break ends the default. Neither "never"
			// is shown, so callCase does not return to case b.
			const string script = @"<?xml version=""1.0"" encoding=""utf-8""?>
<!-- procedures, variables, switch and check -->
<macro>
  <procedure name=""hello""><message text=""procedure &amp; &quot;quotes&quot;""/></procedure>
  <var name=""v""><value return=""b""/></var>
  <switch var=""v"">
    <case value=""a""><message text=""a""/></case>
    <case value=""b""><!-- a root procedure from a case --><call sub=""hello""/><callCase value=""c""/><message text=""never""/></case>
    <case value=""c""><message text=""c""/><callDefaultCase/></case>
    <default><message text=""default""/><break/><message text=""never""/></default>
  </switch>
  <check>
    <condition>
      <and optimize=""false"">
        <not><equal><value return=""1""/><value return=""2""/></equal></not>
        <or><currentUser value=""nobody""/><equal><value return=""one value""/></equal></or>
        <rtmode value=""DESIGN""/>
      </and>
    </condition>
    <true><var name=""w"" value=""z""/><switch var=""w""><case value=""z""><message text=""true""/></case></switch></true>
    <false><message text=""false""/></false>
  </check>
</macro>";
			WithManager(new string[0], manager =>
			{
				Assert.True(DocumentTests.OpenSample(""));
				MacroCommandMacro macro = MacroCommandMacro.FromMacroScript(script);
				Assert.Equal(new[] { "procedure & \"quotes\"", "c", "default", "true" }, Messages(macro.Execute));

				string xml = macro.ToXml();
				MacroCommandMacro copy = MacroCommandMacro.FromMacroScript(xml);
				// Serialising the reparsed copy must give the same XML, so ToXml is stable across
				// a round trip.
				Assert.Equal(xml, copy.ToXml());
				Assert.Equal(new[] { "procedure & \"quotes\"", "c", "default", "true" }, Messages(copy.Execute));
			});
		}

		/// <summary>
		/// A condition that counts its runs.
		/// </summary>
		private class Probe : MacroCommandBoolExpression
		{
			public int Runs;

			public override string CommandID
			{
				get { return "probe"; }
			}

			public override void Execute(MacroCommand caller)
			{
				Runs++;
				ReturnValue = true;
			}
		}

		[Fact]
		public void CreateHelpersBuildCommandsThatBehaveAsParsedOnes()
		{
			MacroCommandSwitch select = MacroCommandSwitch.Create("v");
			select.Commands.Add(MacroCommandCase.Create("x"));
			Assert.Equal("x", select.FindCase("x").Value);

			// equal without two values is true; without optimisation every operand runs though the result is known
			foreach (bool optimize in new[] { false, true })
			{
				Probe probe = new Probe();
				MacroCommandAnd and = MacroCommandAnd.Create(optimize);
				// An equal with no values is true, so the not is false and the and is decided by
				// its first operand, as is the or. With optimisation the probe never runs; without
				// it, it runs once in each, giving 2.
				and.Commands.Add(new MacroCommandNot { Commands = { new MacroCommandEqual() } });
				and.Commands.Add(probe);
				MacroCommandOr or = MacroCommandOr.Create(optimize);
				or.Commands.Add(new MacroCommandEqual());
				or.Commands.Add(probe);
				and.Execute(null);
				or.Execute(null);
				Assert.False(and.ReturnValue);
				Assert.True(or.ReturnValue);
				Assert.Equal(optimize ? 0 : 2, probe.Runs);
			}
		}

		[Fact]
		public void PlugInTagsAreFoundThroughTheRegistryAndUnknownTagsAreRefused()
		{
			WithManager(new string[0], manager =>
			{
				// Every tagged type in the assembly must map back to itself through its tag name.
				foreach (Type type in typeof(MacroCommand).Assembly.GetTypes())
				{
					MacroCommandAttribute tag = (MacroCommandAttribute)Attribute.GetCustomAttribute(type, typeof(MacroCommandAttribute));
					if (tag != null)
						Assert.Equal(type, MacroCommandsList.Instance.GetMacroCommandType(tag.TagName));
				}
				Assert.Equal(typeof(MacroCommandCallDefaultCase), MacroCommandsList.Instance.GetMacroCommandType("callDefaultCase"));

				// One unknown tag refuses the whole script, and the message names that tag.
				Exception refused = Assert.ThrowsAny<Exception>(() => MacroCommandMacro.FromMacroScript("<macro><message text='x'/><nothing/></macro>"));
				Assert.Contains("Tag name: nothing", refused.Message);

				// a variable outside a sub keeps its value for itself
				MacroCommandVar orphan = new MacroCommandVar(null, new[] { new MacroCommandAttr("name", "v"), new MacroCommandAttr("value", "1") }, null);
				orphan.Execute(null);
				Assert.Equal("1", orphan.VarValue);
			});
		}

		[Fact]
		public void LayoutsKeepTheirTypeAndItemsThroughSerializeCloneAndReplace()
		{
			Layout layout = new Layout("tw", LayoutType.ToolWindow, new[] { new LayoutItem("a", "1;2"), new LayoutItem("empty") });
			Layout copy = Layout.Deserialize(layout.Serialize());
			Assert.Equal(LayoutType.ToolWindow, copy.LayoutType);
			// The item created without a value reads as "empty=" because concatenating a null
			// string gives an empty one.
			Assert.Equal(new[] { "a=1;2", "empty=" }, copy.Items.Select(i => i.Name + "=" + i.Value));
			// Malformed XML gives a layout with no id instead of an exception.
			Assert.Null(Layout.Deserialize("<broken").Id);

			Layout clone = (Layout)layout.Clone();
			// The clone's items are separate, so the original keeps "1;2".
			clone["a"].Value = "changed";
			Assert.Equal("1;2", layout["a"].Value);
			Assert.Null(clone["empty"].Value);

			LayoutsArray array = new LayoutsArray();
			array.AddLayout(new Layout("tw", LayoutType.Editor));
			// A layout with an existing id replaces the old one: one entry, the later type and its
			// two items.
			array.AddLayout(layout);
			Assert.Single(array.Layouts);
			Assert.Equal(LayoutType.ToolWindow, LayoutsArray.Deserialize(array.Serialize())["tw"].LayoutType);
			Assert.Equal(2, array["tw"].Items.Length);

			LayoutsCollection layouts = new LayoutsCollection();
			layouts.RestoreLayoutFromXML(layout.Serialize(), null);
			layouts.AddLayout(new Layout("tw", LayoutType.DataState));
			LayoutsCollection layoutsClone = (LayoutsCollection)layouts.Clone();
			// The clone was taken before this, so it keeps the DataState type while the collection
			// still holds one layout.
			layouts.PersistLayout("tw", LayoutType.Editor, null);
			Assert.Equal(1, layouts.Count);
			Assert.Equal(LayoutType.DataState, layoutsClone["tw"].LayoutType);
			Assert.Equal(LayoutType.Editor, layouts["tw"].LayoutType);
		}

		[Fact]
		public void ControlLayoutsStoreAndRestoreTheirControls()
		{
			using (Form form = new Form { Name = "form", Size = new Size(300, 200) })
			using (ListView list = new ListView { Name = "list", Size = new Size(100, 50) })
			using (DataGrid grid = new DataGrid { Name = "grid", Size = new Size(120, 60) })
			using (PropertyGridEx properties = new PropertyGridEx { Name = "old" })
			{
				// Created while the grid is named "old"; the stored key "renamed_PS" shows the
				// name is read when storing.
				PropertyGridLayout propertiesLayout = new PropertyGridLayout(properties);
				list.Columns.Add("one", 30);
				list.Columns.Add("two", 40);
				DataGridTableStyle style = new DataGridTableStyle();
				style.GridColumnStyles.Add(new DataGridTextBoxColumn { Width = 25 });
				grid.TableStyles.Add(style);
				properties.Name = "renamed";
				properties.PropertySort = PropertySort.Alphabetical;
				ControlLayout[] controls = { new FormLayout(form), new ListViewLayout(list), new DataGridLayout(grid), propertiesLayout };

				Layout layout = new Layout("editor");
				layout.PersistLayout(controls);
				// Formats: form "width;height", list view adds each column width, data grid adds
				// each column style width.
				Assert.Equal("300;200", layout["form"].Value);
				Assert.Equal("100;50;30;40", layout["list"].Value);
				Assert.Equal("120;60;25", layout["grid"].Value);
				Assert.Equal("Alphabetical", layout["renamed_PS"].Value);

				form.Size = new Size(10, 10);
				list.Columns[1].Width = 5;
				grid.TableStyles[0].GridColumnStyles[0].Width = 5;
				properties.PropertySort = PropertySort.Categorized;
				layout.RestoreLayout(controls);
				Assert.Equal(new Size(300, 200), form.Size);
				Assert.Equal(40, list.Columns[1].Width);
				Assert.Equal(25, grid.TableStyles[0].GridColumnStyles[0].Width);
				Assert.Equal(PropertySort.Alphabetical, properties.PropertySort);

				// a minimised form keeps the stored size
				form.WindowState = FormWindowState.Minimized;
				new FormLayout(form).StoreLayout(layout);
				Assert.Equal("300;200", layout["form"].Value);
			}
		}

		[Fact]
		public void WorkspaceFileSavedAndLoadedRestoresItsLayouts()
		{
			string file = TempFile("Saved Workspace.wsm");
			WithManager(new string[0], manager =>
			{
				WorkspaceServiceProvider workspace = WorkspaceServiceProvider.Instance;
				int persisted = 0, restored = 0;
				workspace.Persist += delegate { persisted++; };
				workspace.Restore += delegate { restored++; };
				workspace.Layouts.Clear();
				workspace.GetLayout("plain").AddLayoutItem(new LayoutItem("x", "1"));
				workspace.PersistToolWindowLayout("tool", null);
				// Non-ASCII text and markup characters in a value must survive the save and load.
				workspace.PersistDataStateLayout("tool_DS", null).AddLayoutItem(new LayoutItem("sort", "ä<b>"));

				// the open tool windows add their layouts when asked to persist
				MacroCommand dataState = workspace.CreateDataStateMacro();
				// Building the data state macro raises Persist once and yields one command per
				// DataState layout.
				Assert.Equal(1, persisted);
				Assert.Equal(workspace.Layouts.Cast<Layout>().Count(l => l.LayoutType == LayoutType.DataState), dataState.Commands.Count);
				MacroCommandMacro all = new MacroCommandMacro();
				foreach (Layout layout in workspace.Layouts)
					all.Commands.Add(MacroCommandLayout.Create(layout));
				workspace.SaveMacro(file, all);
				string[] saved = workspace.Layouts.Cast<Layout>().Select(l => l.Id).ToArray();
				Assert.Contains("tool_DS", saved);

				workspace.Layouts.Clear();
				// A valid file shows no box, raises Restore once, makes its folder the current
				// workspace directory and restores the ids in saved order.
				Assert.Empty(Messages(() => workspace.LoadPublicWorkspace(file)));
				Assert.Equal(1, restored);
				Assert.Equal(Path.GetDirectoryName(file), workspace.CurrentWorkspaceDirectory);
				Assert.Equal(saved, workspace.Layouts.Cast<Layout>().Select(l => l.Id));
				Assert.Equal("1", workspace.Layouts["plain"]["x"].Value);
				Assert.Equal(LayoutType.ToolWindow, workspace.Layouts["tool"].LayoutType);
				Assert.Equal("ä<b>", workspace.Layouts["tool_DS"]["sort"].Value);

				// Truncated XML must give exactly one box beginning with this text.
				File.WriteAllText(file, "<macro><layout>");
				Assert.StartsWith("Workspace file corrupted.", Assert.Single(Messages(() => workspace.LoadPublicWorkspace(file))));
			});
		}

		[Fact]
		public void OnlyThePerUserWorkspaceIsSavedWithTheEditorAndToolWindowLayouts()
		{
			string documentWorkspace = TempFile("document.user"), userWorkspace = TempFile("UserWorkspaceData.xml");
			WithManager(new string[0], manager =>
			{
				WorkspaceServiceProvider workspace = WorkspaceServiceProvider.Instance;
				workspace.PersistEditorLayout("editor", null);
				workspace.PersistToolWindowLayout("tool", null);
				CallProtected(workspace, "PerDocumentWorkspaceSave", documentWorkspace);
				CallProtected(workspace, "PerUserWorkspaceSave", userWorkspace);
				// The per-document save writes no file here; only the per-user file holds the
				// editor and tool window layouts, plus TWDocking.
				Assert.False(File.Exists(documentWorkspace));

				workspace.Layouts.Clear();
				Assert.Empty(Messages(() => workspace.LoadPublicWorkspace(userWorkspace)));
				Assert.Equal(new[] { "editor", "tool", "TWDocking" }, workspace.Layouts.Cast<Layout>().Select(l => l.Id));
			});
		}

		[Fact]
		public void WorkspaceSwitchLoadsTheFileWhenTheMainWindowLoads()
		{
			string file = TempFile("start.wsm");
			File.WriteAllText(file, "<macro>\r\n  " + MacroCommandLayout.Create(new Layout("started", LayoutType.ToolWindow)).ToXml()
				+ "\r\n  <message text=\"loaded\"/>\r\n</macro>");
			// OnLoad is protected, so it is called by reflection on the manager's parent window.
			MethodInfo onLoad = typeof(Form).GetMethod("OnLoad", BindingFlags.Instance | BindingFlags.NonPublic);
			foreach (string name in new[] { file, file + ".missing" })
			{
				WithManager(new[] { "/workspace", name }, manager =>
				{
					List<string> shown = Messages(() => onLoad.Invoke(manager.Parent, new object[] { EventArgs.Empty }));
					// An existing file runs its script and adds its layout; a missing one gives
					// one box naming the path and adds nothing.
					Assert.Equal(name == file ? "loaded" : "Workspace file \"" + name + "\" does not exist.", Assert.Single(shown));
					Assert.Equal(name == file, WorkspaceServiceProvider.Instance.Layouts.Contains("started"));
				});
			}
		}

		[Fact]
		public void RegisteredWorkspaceTemplatesAreCopiedToTheUserFolder()
		{
			string fragment = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Registry", "TestTemplates.registry.xml");
			// The fragment sits in the Registry folder before the services start, and it is
			// deleted in finally so later tests never find it.
			File.WriteAllText(fragment, "<applicationPackages><package id='TestTemplate'><workspaceTemplate name='TestTemplateUserWorkspaceData.xml'"
				+ " assembly='ELDENIA.ADK.UI' resourceID='LocalSettingsTemplate.xml'/></package></applicationPackages>");
			try
			{
				WithManager(new string[0], manager =>
					Assert.Contains("<options />", File.ReadAllText(Path.Combine(ADKSetup.ApplicationDataFolder, "TestTemplateUserWorkspaceData.xml"))));
			}
			finally
			{
				File.Delete(fragment);
			}
		}

		[Fact]
		public void ActionHistoryUndoesAndRedoesABatchAsOneStep()
		{
			ActionHistory history = new ActionHistory();
			List<string> log = new List<string>();
			history.InitBatch();
			history.DoAction("a", s => { log.Add("a"); return true; }, s => { log.Add("-a"); return true; });
			history.DoAction("b", s => { log.Add("b"); return true; }, s => { log.Add("-b"); return true; });
			history.EndBatch();
			history.DoAction("c", s => { log.Add("c"); return true; }, s => { log.Add("-c"); return true; });

			Assert.True(history.Undo());
			// The first undo reverses c; the second reverses the whole batch, b before a. The redo
			// then replays a and b together while c stays undone.
			Assert.True(history.Undo());
			Assert.True(history.AllUndone);
			Assert.False(history.Undo());
			Assert.True(history.Do());
			Assert.Equal(1, history.LastDoneIndex);
			Assert.Equal(new[] { "a", "b", "c", "-c", "-b", "-a", "a", "b" }, log);
		}
	}
}
