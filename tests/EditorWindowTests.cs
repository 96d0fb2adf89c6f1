using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using ComCtrlsNet;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Commands;
using ELDENIA.ADK.UI.Editors;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.VirtualDataClasses;
using Xunit;

namespace ELDENIA.ADK.UI.Tests
{
	/// <summary>
	/// An editor window without a business object: closing it needs no layouts, and it can refuse to close.
	/// </summary>
	[Obsolete("test editor: uses the designer constructor")]
	public class TestEditor : EditorWindow
	{
		public bool Refuse;

		public TestEditor(EditorWindowsServiceProvider service, string text)
		{
			m_serviceprovider = service;
			Text = text;
		}

		public override bool CloseEditor(bool prompt)
		{
			if (Refuse)
				return false;
			Close();
			return true;
		}

		protected override void OnClosing(CancelEventArgs e)
		{
		}

		protected override void OnDirtyChange(bool oldValue)
		{
		}
	}

	/// <summary>
	/// Start Page data with an ID of its own per instance.
	/// </summary>
	public class NumberedStartPage : VDCStartUpScreenObject
	{
		private static int m_Count;

		protected override void InitVirtualDataClassID()
		{
			m_IsValid = true;
			m_ID = "page" + m_Count++;
		}
	}

	public class EditorWindowTests
	{
		private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>
		/// Starts the manager (boxes of unfinished services closed), shows the main window and gives the editor service it started.
		/// </summary>
		private static EditorWindowsServiceProvider StartWithEditorService(out CServiceManager manager)
		{
			new ApplicationCommands(new string[0]);
			CServiceManager started = null;
			UiTestHelper.RunClosingBoxes(() => started = new CServiceManager());
			manager = started;
			manager.Parent.Show();
			return EditorWindowsServiceProvider.Instance;
		}

		private static void Stop(CServiceManager manager)
		{
			UiTestHelper.RunClosingBoxes(() => { manager.Parent.Close(); manager.Parent.Dispose(); manager.Dispose(); });
		}

#pragma warning disable CS0612, CS0618
		private static TestEditor ShowEditor(EditorWindowsServiceProvider service, string text)
		{
			TestEditor editor = new TestEditor(service, text);
			editor.MdiParent = service.ServiceManager.Parent;
			service.EditorWindows.Add(editor);
			editor.Show();
			return editor;
		}

		[Fact]
		public void TabStripFollowsTheEditorWindows()
		{
			EditorWindowsServiceProvider service = StartWithEditorService(out CServiceManager manager);
			try
			{
				List<string> reported = UiTestHelper.RunClosingBoxes(() =>
				{
					TabControlEx strip = MDITabServiceProvider.Instance.TabControl;
					TabControlCore core = (TabControlCore)strip.Controls[0];
					TestEditor a = ShowEditor(service, "A"), b = ShowEditor(service, "B"), c = ShowEditor(service, "C");

					// activating a window, also by a click in it, selects its tab; a tab click activates its window; the tab follows the text
					a.Activate();
					Assert.True(UiTestHelper.PumpUntil(() => strip.ActiveTabIndex == 0));
					// WM_PARENTNOTIFY of WM_LBUTTONDOWN: what a click on a control of window B sends it
					Action clickB = () => typeof(Form).GetMethod("WndProc", Members).Invoke(b, new object[] { Message.Create(b.Handle, 0x210, (IntPtr)0x201, IntPtr.Zero) });
					clickB();
					Assert.True(UiTestHelper.PumpUntil(() => strip.ActiveTabIndex == 1));
					// a click on tab A (it takes the focus), then in window B: Mono raises only B's GotFocus
					((Control)core.TabItems[0]).Focus();
					core.ActiveTabItem = 0;
					clickB();
					Assert.True(UiTestHelper.PumpUntil(() => strip.ActiveTabIndex == 1));
					core.ActiveTabItem = 2;
					Assert.True(UiTestHelper.PumpUntil(() => manager.Parent.ActiveMdiChild == c));
					b.Text = "B*";
					Assert.Equal("B*", ((Control)core.TabItems[1]).Text);

					// dragging tab A over tab B swaps the windows behind them
					Control tabA = (Control)core.TabItems[0], tabB = (Control)core.TabItems[1];
					typeof(Control).GetMethod("OnMouseMove", Members).Invoke(tabA, new object[] { new MouseEventArgs(MouseButtons.Left, 0, tabB.Right - tabA.Left - 2, 2, 0) });
					Assert.Equal(new[] { "B*", "A", "C" }, Enumerable.Range(0, strip.TabsCount).Select(strip.GetTabName));

					// the tab's close button: a refusing editor keeps (gets back) a tab, a closing one loses exactly its own
					Button close = core.Controls.OfType<Button>().Single();
					core.ActiveTabItem = 0;
					b.Refuse = true;
					close.PerformClick();
					Assert.Equal(new[] { "A", "C", "B*" }, Enumerable.Range(0, strip.TabsCount).Select(strip.GetTabName));
					Assert.Equal(2, strip.ActiveTabIndex);
					core.ActiveTabItem = 1;
					close.PerformClick();
					Assert.True(c.IsDisposed);
					Assert.Equal(new[] { "A", "B*" }, Enumerable.Range(0, strip.TabsCount).Select(strip.GetTabName));
					Assert.Equal(strip.TabsCount, core.TabItems.Count);
				});
				Assert.Empty(reported);
			}
			finally
			{
				Stop(manager);
			}
		}

		[Fact]
		public void CloseAllEditorsAsksToSaveTheDirtyEditorsOnly()
		{
			EditorWindowsServiceProvider service = StartWithEditorService(out CServiceManager manager);
			try
			{
				TestEditor clean = ShowEditor(service, "clean"), dirty = ShowEditor(service, "dirty");

				// nothing dirty: no question, every editor closes
				Assert.True(service.CloseAll());
				Assert.True(clean.IsDisposed && dirty.IsDisposed);

				clean = ShowEditor(service, "clean");
				dirty = ShowEditor(service, "dirty");
				dirty.Dirty = true;
				// the question closed without an answer: Cancel, all stay open
				UiTestHelper.RunClosingBoxes(() => Assert.False(service.CloseAll()));
				Assert.Equal(2, service.EditorWindows.Count);

				// Yes saves the listed (dirty) editor and closes all
				EditorWindow[] listed = null;
				Timer answer = new Timer { Interval = 50 };
				answer.Tick += delegate
				{
					SaveDialog dialog = Application.OpenForms.OfType<SaveDialog>().FirstOrDefault(f => f.Visible);
					if (dialog != null)
					{
						listed = dialog.SaveEditors;
						((Button)dialog.AcceptButton).PerformClick();
					}
				};
				answer.Start();
				Assert.True(service.CloseAll());
				answer.Dispose();
				Assert.Equal(new EditorWindow[] { dirty }, listed);
				Assert.False(dirty.Dirty);
				Assert.Equal(0, service.EditorWindows.Count);
			}
			finally
			{
				Stop(manager);
			}
		}
#pragma warning restore CS0612, CS0618

		[Fact]
		public void ClosingTheMainWindowClosesTheDocumentAndYesSavesIt()
		{
			EditorWindowsServiceProvider service = StartWithEditorService(out CServiceManager manager);
			try
			{
				Assert.True(DocumentTests.OpenSample("<member id='item' notes='old'/>"));
				DocumentDataAccessPort port = CDataAccessServiceProvider.Instance.DocumentPort;
				string path = port.DocumentFullName;
				// while a modal dialog is up the main window is disabled: a close leaves the document and the window
				Form dialog = new Form();
				dialog.Shown += delegate { manager.Parent.Close(); dialog.Close(); };
				dialog.ShowDialog(manager.Parent);
				Assert.True(port.IsLoaded);
				Assert.False(manager.Parent.IsDisposed);

				service.OpenEditor(port.DocumentRoot.LoadChildren().Single()).Controls.OfType<TextBox>().Single().Text = "new";
				// Yes to the save prompt; any other box is closed
				Timer answer = new Timer { Interval = 50 };
				answer.Tick += delegate
				{
					foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
						if (box is SaveDialog) ((Button)box.AcceptButton).PerformClick(); else box.Close();
				};
				answer.Start();
				manager.Parent.Close();
				answer.Dispose();

				Assert.True(manager.Parent.IsDisposed);
				Assert.Contains("notes=\"new\"", File.ReadAllText(path));
				Assert.Equal(path, CUserPreferencesService.Instance.GetOptionItem("Environment/Settings/LastLoadedDocumentPath"));
			}
			finally
			{
				Stop(manager);
			}
		}

		[Fact]
		public void EditorsOpenAsMdiChildrenAndAreReusedOrSharedPerObject()
		{
			new ApplicationCommands(new string[0]);
			CServiceManager manager = null;
			UiTestHelper.RunClosingBoxes(() => manager = new CServiceManager());
			try
			{
				List<string> reported = UiTestHelper.RunClosingBoxes(() =>
				{
					manager.Parent.Show();
					EditorWindowsServiceProvider service = EditorWindowsServiceProvider.Instance;
					// the registry's Start Page editor, by ID: an MDI child with its tab, title and icon; opened again it is the same window
					EditorWindow startPage = service.OpenEditor("StartUpScreen", new SCStartUpScreenObject(new DataMemberInfo(new VDCStartUpScreenObject())));
					Assert.True(startPage.IsMdiChild);
					Assert.Equal("Start Page", startPage.Text);
					Assert.NotNull(startPage.Icon);
					Assert.Equal(1, MDITabServiceProvider.Instance.TabControl.TabsCount);
					Assert.Same(startPage, service.OpenEditor(new SCStartUpScreenObject(new DataMemberInfo(new VDCStartUpScreenObject()))));

					// a shared editor takes the next object of its data class
					service.EditorWrappers.Add(new EditorWrapper("SharedPage", typeof(StartUpScreen).FullName, "ELDENIA.ADK.UI", typeof(NumberedStartPage).FullName, true, true, null, CServiceManager.DefaultPackage, "true"));
					SCStartUpScreenObject first = new SCStartUpScreenObject(new DataMemberInfo(new NumberedStartPage())), second = new SCStartUpScreenObject(new DataMemberInfo(new NumberedStartPage()));
					EditorWindow shared = service.OpenEditor(first);
					Assert.NotSame(startPage, shared);
					Assert.Same(shared, service.OpenEditor(second));
					Assert.Same(second, shared.DataObject);
					Assert.Equal(2, service.EditorWindows.Count);
					Assert.True(service.CloseAll());
					Assert.Equal(0, MDITabServiceProvider.Instance.TabControl.TabsCount);
				});
				Assert.Empty(reported);
			}
			finally
			{
				Stop(manager);
			}
		}

		[Fact]
		public void RecentFilesAndTheStartPageComeBackAfterARestart()
		{
			CServiceManager manager = null;
			Action start = () => UiTestHelper.RunClosingBoxes(() => { new ApplicationCommands(new string[0]); manager = new CServiceManager(); });
			start();
			List<string> reported = UiTestHelper.RunClosingBoxes(() =>
			{
				ApplicationServiceProvider.Instance.RecentFiles.Clear();
				ApplicationServiceProvider.Instance.RecentFiles.AddRecentFile(new RecentFile("/docs/a.sol"));
				CUserPreferencesService.Instance.SetOptionItem("Environment/Settings/AtStartup", GeneralPanel.OPTION_VALUE_SHOW_START_PAGE);
			});
			Stop(manager);
			start();
			try
			{
				reported.AddRange(UiTestHelper.RunClosingBoxes(() =>
				{
					Assert.Equal("/docs/a.sol", ApplicationServiceProvider.Instance.RecentFiles[0].Name);
					manager.Parent.Show();
					Assert.True(UiTestHelper.PumpUntil(() => EditorWindowsServiceProvider.Instance.EditorWindows.Count == 1));
					Assert.IsType<StartUpScreen>(EditorWindowsServiceProvider.Instance.EditorWindows[0]);
					CUserPreferencesService.Instance.SetOptionItem("Environment/Settings/AtStartup", GeneralPanel.OPTION_VALUE_SHOW_EMPTY_ENVIRONMENT);
				}));
				Assert.Empty(reported);
			}
			finally
			{
				Stop(manager);
			}
		}

		[Fact]
		public void RecentFilesKeepTheLatestFirstWithinTheDepthAndRoundTripTheirXml()
		{
			RecentFilesList list = new RecentFilesList(3);
			int changes = 0;
			list.Changed += delegate { changes++; };
			foreach (string path in new[] { "/d/a.x", "/d/b.x", "/d/c.x", "/d/d.x", "/d/b.x" })
				list.AddRecentFile(new RecentFile(path));

			Assert.Equal(new[] { "/d/b.x", "/d/d.x", "/d/c.x" }, Enumerable.Range(0, list.Count).Select(i => list[i].Name));
			list.Depth = 2;
			Assert.Equal(6, changes);
			list.AddRecentFile(new RecentFile("/d/a & <b>.x"));

			RecentFilesList copy = new RecentFilesList(2);
			copy.FromXml(list.ToXml());
			Assert.Equal(new[] { "/d/a & <b>.x", "/d/b.x" }, Enumerable.Range(0, copy.Count).Select(i => copy[i].Name));
			RecentFilesList shallower = new RecentFilesList(1), none = new RecentFilesList(5);
			shallower.FromXml(list.ToXml());
			none.FromXml(null);
			Assert.Equal(1, shallower.Count);
			Assert.Equal(0, none.Count);
		}

		[Fact]
		public void PackageLayoutKeepsTheMdiWindowState()
		{
			PackageLayout layout = new PackageLayout { MDIChildWindowsState = FormWindowState.Maximized };

			Assert.Equal(FormWindowState.Maximized, PackageLayout.Deserialize(layout.Serialize()).MDIChildWindowsState);
			Assert.DoesNotContain("<?xml", layout.Serialize());
			Assert.ThrowsAny<InvalidOperationException>(() => PackageLayout.Deserialize(""));
		}

		/// <summary>
		/// A graphics service with its image lists and dictionaries but no package icons loaded.
		/// </summary>
		private static GraphicsServiceProvider NewGraphicsService()
		{
			GraphicsServiceProvider gsp = (GraphicsServiceProvider)FormatterServices.GetUninitializedObject(typeof(GraphicsServiceProvider));
			foreach (FieldInfo field in typeof(GraphicsServiceProvider).GetFields(Members))
				if (field.FieldType == typeof(ImageList))
					field.SetValue(gsp, new ImageList { ImageSize = field.Name == "ImageList" ? new Size(16, 16) : new Size(int.Parse(field.Name.Substring(9, 2)), int.Parse(field.Name.Substring(12))) });
				else if (field.FieldType == typeof(IconDictionary) || field.FieldType == typeof(IconLibrary))
					field.SetValue(gsp, Activator.CreateInstance(field.FieldType));
			return gsp;
		}

		private static Bitmap Filled(Color color)
		{
			Bitmap bitmap = new Bitmap(16, 16);
			using (Graphics g = Graphics.FromImage(bitmap))
				g.Clear(color);
			return bitmap;
		}

		[Fact]
		public void IconsFallBackToBlankAndKeepTheirIndexesWhenAPackageUnloads()
		{
			GraphicsServiceProvider gsp = NewGraphicsService();
			gsp.AddImage16x16("Blank", Filled(Color.White));
			gsp.ImageList.Images.Add(Filled(Color.Red));
			gsp.Icons16x16.Add(new IconItem(new PictureItem("package", gsp.ImageList, 1, PictureSize.ps16x16), "Package"));
			gsp.AddImage16x16("after", Filled(Color.Blue));
			int derived = gsp.GetBWPictureIndex("package");

			Assert.Equal(0, gsp.GetPictureIndex("unknown"));
			Assert.Equal(16, gsp.GetIcon("unknown").Width);
			Assert.Equal(-1, gsp.GetDisabledPictureIndex32x32("unknown"));
			Assert.Equal(3, derived);
			gsp.AddImage32x32("Blank", new Bitmap(32, 32));
			Assert.Equal(32, gsp.GetIcon32x32("unknown").Width);

			typeof(GraphicsServiceProvider).GetMethod("UnloadIconResources", Members, null, Type.EmptyTypes, null).Invoke(gsp, null);
			Assert.False(gsp.ContainsImage16x16("package") || gsp.ContainsImage16x16("bw_package"));
			Assert.Equal(2, gsp.ImageList.Images.Count);
			Assert.Equal(1, gsp.GetPictureIndex("after"));
			Assert.Equal(Color.Blue.ToArgb(), ((Bitmap)gsp.ImageList.Images[gsp.GetPictureIndex("after")]).GetPixel(8, 8).ToArgb());
		}
	}
}
