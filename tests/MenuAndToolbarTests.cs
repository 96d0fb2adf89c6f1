using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ComCtrlsNet;
using ELDENIA.ADK.UI.Commands;
using ELDENIA.ADK.UI.Editors;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.States;
using ELDENIA.ADK.UI.Toolbars;
using Xunit;

namespace ELDENIA.ADK.UI.Tests
{
	/// <summary>
	/// Found by the fixture's RegisterServices on this assembly; expressions reach it as
	/// service.ExpressionTestService and clicks call its Run.
	/// </summary>
	[ServiceProvider(ServiceStartup.Initialize)]
	public class ExpressionTestService
	{
		/// <summary>
		/// Holds each sender of Run in call order; the click test reads index 0 for the menu item
		/// and index 1 for the button.
		/// </summary>
		public readonly List<object> Senders = new List<object>();

		public string Name
		{
			get { return "test service"; }
		}

		public bool Ready
		{
			get { return true; }
		}

		public void Run(object sender, EventArgs e)
		{
			Senders.Add(sender);
		}
	}

	/// <summary>
	/// A control that hands out and takes DTO data.
	/// </summary>
	class DtoControl : Control, IDataSourceControl, IDataTargetControl
	{
		/// <summary>
		/// Handlers are dropped, so these events never reach a listener; the tests set the
		/// focused-control state themselves.
		/// </summary>
		public event DTOContextChangedEventHandler SourceContextChanged { add { } remove { } }
		public event DTOContextChangedEventHandler TargetContextChanged { add { } remove { } }
		public TransferDataDTArgs Transferred;

		public DragDropEffects GetSourceEffects()
		{
			return DragDropEffects.Copy | DragDropEffects.Move;
		}

		public DataObject CreateDataObject(DragDropEffects requestedOperation)
		{
			// requestedOperation is not used here and the item carries both effects, yet the copy
			// test reads Copy back after the paste.
			return DtoHelper.CreateDataObject(new DataItem("Application", "", "object1", DataItemType.XMLite, "<data/>", "DataClass", GetSourceEffects()));
		}

		public DragDropEffects GetTargetEffects(IDataObject data)
		{
			// Only data under DtoHelper.FormatName is accepted; anything else gets None.
			return data.GetDataPresent(DtoHelper.FormatName) ? DragDropEffects.Copy | DragDropEffects.Move : DragDropEffects.None;
		}

		public void TransferData(TransferDataDTArgs args)
		{
			// Only the last transfer is kept, for the test to read its Effect and Data.
			Transferred = args;
		}
	}

	/// <summary>
	/// Counts context-menu openings instead of showing a menu.
	/// </summary>
	class MenuKeysRichTextBox : RichTextBoxEx
	{
		public int Menus;

		protected override void ShowContextMenu(System.Drawing.Point position)
		{
			Menus++;
		}

		public void Press(Keys keys)
		{
			OnKeyDown(new KeyEventArgs(keys));
			OnKeyUp(new KeyEventArgs(keys));
		}
	}

	/// <summary>
	/// One main window for the whole test class, shared by every test in it.
	/// </summary>
	public class MainWindowFixture : IDisposable
	{
		public CServiceManager Manager;

		public MainWindowFixture()
		{
			// Built before the manager and with no arguments, so no /debug switch is set;
			// commands.debug.IsEmpty and the Tool Windows test rely on that.
			new ApplicationCommands(new string[0]);
			// Boxes shown during startup are closed so the constructor cannot block; their reports
			// are not checked here.
			UiTestHelper.RunClosingBoxes(() => Manager = new CServiceManager());
			// Puts ExpressionTestService into Manager.Services.
			Manager.RegisterServices(typeof(MenuAndToolbarTests).Assembly, "Tests");
			UiTestHelper.RunClosingBoxes(() => Manager.Parent.Show());
		}

		public void Dispose()
		{
			// The window is closed before the manager is disposed.
			UiTestHelper.RunClosingBoxes(() => { Manager.Parent.Close(); Manager.Dispose(); });
		}
	}

	public class MenuAndToolbarTests : IClassFixture<MainWindowFixture>
	{
		private readonly CServiceManager m_manager;

		public MenuAndToolbarTests(MainWindowFixture fixture)
		{
			m_manager = fixture.Manager;
		}

		/// <summary>
		/// Runs the action; a report (and its box) fails the test.
		/// </summary>
		private static void NoReports(Action action)
		{
			Assert.Empty(UiTestHelper.RunClosingBoxes(action));
		}

		/// <summary>
		/// ID and Text both come from id; sub-items keep the given order until the merge sorts them
		/// by MergeOrder.
		/// </summary>
		private static MenuItemMSP Item(string id, int mergeOrder, MenuItemEx.MergeTypeValues mergeType, MenuItemEx.MergePriorityValues priority, params MenuItemMSP[] subItems)
		{
			MenuItemMSP item = new MenuItemMSP(id) { ID = id, MergeOrder = mergeOrder, MergeType = mergeType, MergePriority = priority };
			item.MenuItems.AddRange(subItems);
			return item;
		}

		private static string Texts(MenuItemEx item)
		{
			// Comma-joined texts of the direct sub-items, e.g. "Open,Import,Close".
			return String.Join(",", item.MenuItems.ToArray().Select(i => i.Text));
		}

		[Fact]
		public void MenusOfTwoPackagesMergeByOrderWithAddReplaceAndRemove()
		{
			const MenuItemEx.MergePriorityValues app = MenuItemEx.MergePriorityValues.Level_1stDefault, package = MenuItemEx.MergePriorityValues.Level_4thOptional;
			const MenuItemEx.MergeTypeValues add = MenuItemEx.MergeTypeValues.Add, merge = MenuItemEx.MergeTypeValues.Merge;
			MenuItemEx.MergeTypeValues replace = MenuItemEx.MergeTypeValues.Replace, remove = MenuItemEx.MergeTypeValues.Remove;
			ComCtrlsNet.MenuCollections.MenuItemsElementaryCollection menu = new ComCtrlsNet.MenuCollections.MenuItemsElementaryCollection(new MenuItemEx[] {
				Item("File", 100, merge, app, Item("Open", 10, add, app), Item("Close", 30, add, app), Item("Exit", 90, add, app)),
				Item("Edit", 200, add, app, Item("Paste", 26, add, app), Item("Cut", 22, add, app)),
				Item("File", 100, merge, package, Item("Import", 20, add, package), Item("Close", 30, replace, package), Item("Exit", 90, remove, package)),
				Item("Package", 150, add, package) });

			// The two File items (order 100, Merge) become one, and Package (150) falls between
			// File (100) and Edit (200). Inside File: Open 10, Import 20, the package's Close 30
			// replaces the application's, and Exit 90 is removed by the package.
			MenuItemEx[] merged = MenuItemsMergeSupport.MergeMenuItems(menu).ToArray();

			Assert.Equal(new[] { "File", "Package", "Edit" }, merged.Select(i => i.Text));
			Assert.Equal("Open,Import,Close", Texts(merged[0]));
			Assert.Equal(package, merged[0].MenuItems[2].MergePriority);
			// FullID joins the parent and child IDs with '/'.
			Assert.Equal("File/Import", merged[0].MenuItems[1].FullID);
			// the sub-items of an item that merges with none take the merge order too
			Assert.Equal("Cut,Paste", Texts(merged[2]));
			// the merge works on copies: the packages' menus stay as they were
			Assert.Equal("Open,Close,Exit", Texts(menu[0]));
			Assert.Equal(3, menu[2].MenuItems.Count);
		}

		[Fact]
		public void MainMenuItemsFollowTheStatesOfTheirExpressions()
		{
			NoReports(() =>
			{
				CStateServiceProvider states = CStateServiceProvider.Instance;
				MainMenuEx mainMenu = new MainMenuEx();
				// A bare state name reads the same as one with the state. prefix.
				MenuItemMSP edit = new MenuItemMSP("&Edit") { ID = "Edit", EnabledExpression = "state.MenuService_PasteEnabled", CheckedExpression = "MenuService_CutEnabled" };
				states.SetState(new MenuService_PasteEnabled(false));
				// Only once in the main menu does the item follow the states.
				mainMenu.MenuItems.Refill(new MenuItemEx[] { edit });

				Assert.False(edit.Enabled);
				states.SetState(new MenuService_PasteEnabled(true));
				states.SetState(new MenuService_CutEnabled(true));
				Assert.True(edit.Enabled);
				Assert.True(edit.Checked);
				// A disabled ID wins over a true EnabledExpression until Reset.
				Application_DisabledMenuItems.Set("Edit");
				Assert.False(edit.Enabled);
				Application_DisabledMenuItems.Reset();
				Assert.True(edit.Enabled);

				// once out of the menu, the item no longer follows the states
				mainMenu.MenuItems.Refill(new MenuItemEx[0]);
				states.SetState(new MenuService_PasteEnabled(false));
				Assert.True(edit.Enabled);
			});
		}

		[Fact]
		public void ExpressionsReadStatesServicesAndCommandsByTheirPrefixes()
		{
			NoReports(() =>
			{
				CStateServiceProvider.Instance.SetState(new MenuService_CopyEnabled(true));
				CStateServiceProvider.Instance.SetState(new MenuService_CutEnabled(false));

				// Prefixes are matched without regard to case; commands.debug is empty because the
				// fixture passed no arguments.
				Assert.True(ExpressionHelper.Evaluate("STATE.MenuService_CopyEnabled && !MenuService_CutEnabled && (service.ExpressionTestService.Ready || false) && commands.debug.IsEmpty", false, true, false));
				Assert.True(ExpressionHelper.Evaluate("EqualStr(service.ExpressionTestService.Name, \"test service\") && !EqualStr(\"a\", \"b\")", false, true, false));
				// || and && do not evaluate what cannot change the result
				Assert.True(ExpressionHelper.Evaluate("true || toolwindow.Missing.Visible", false, true, false));
				// The result is false, not the default true: the missing term is never evaluated,
				// so no error occurs.
				Assert.False(ExpressionHelper.Evaluate("false && management.Missing.Enabled", true, true, false));
				// with evaluate false every term is true
				Assert.True(ExpressionHelper.Evaluate("state.NotSet && service.Missing.Value", false, false, false));
				// Names come in first-appearance order with no duplicates, taken from bare,
				// prefixed and state.C.Value terms; service terms are not listed.
				Assert.Equal(new[] { "A", "B", "C" }, ExpressionChecker.StatesList("!state.A && (B || service.S.P) && EqualStr(state.C.Value, \"x\") && A"));

				// Each (condition->text) pair whose condition holds adds its text and Nothing adds
				// no entry, giving "Copy " and "test service".
				string labels = "(state.MenuService_CopyEnabled->\"Copy \")(!state.MenuService_CopyEnabled->Nothing)(true->service.ExpressionTestService.Name)";
				Assert.Equal(new[] { "Copy ", "test service" }, TextExpressionHelper.Evaluate(labels));
				// Text without a pair is taken as one literal entry.
				Assert.Equal(new[] { "Save project (Ctrl+S)" }, TextExpressionHelper.Evaluate("Save project (Ctrl+S)"));
				Assert.Equal(new[] { "MenuService_CopyEnabled" }, TextExpressionChecker.StatesList(labels));
				// A term after the pairs is evaluated too and adds a third entry.
				Assert.Equal(new[] { "Copy ", "test service", "test service" }, TextExpressionHelper.Evaluate(labels + " service.ExpressionTestService.Name"));
				Assert.Equal(new[] { "quoted " }, TextExpressionHelper.Evaluate("(false->x) \"quoted \""));
			});
		}

		[Fact]
		public void ExpressionErrorsGiveTheDefaultOrThrow()
		{
			// A state that is not set yields the given default.
			Assert.True(ExpressionHelper.Evaluate("state.NotSet", true, true));
			Assert.False(ExpressionHelper.Evaluate("state.MenuService_CopyEnabled &&", false, true));
			Assert.True(ExpressionHelper.Evaluate("", true, true));
			// With the last argument false, errors are thrown instead of yielding the default.
			Assert.ThrowsAny<Exception>(() => ExpressionHelper.Evaluate("state.NotSet", true, true, false));
			Assert.ThrowsAny<Exception>(() => ExpressionHelper.Evaluate("Unknown(a, b)", true, true, false));
			// A pair whose condition fails is dropped, not thrown.
			Assert.Empty(TextExpressionHelper.Evaluate("(service.Missing.Value->x)"));
		}

		[Fact]
		public void ClickOfAMenuItemOrToolbarButtonCallsTheServiceMethod()
		{
			MenuServiceProvider menuService = MenuServiceProvider.Instance;
			ExpressionTestService service = (ExpressionTestService)m_manager.Services["ExpressionTestService"];
			List<IMenuItem> clicked = new List<IMenuItem>();
			menuService.MenuItemClicked += clicked.Add;
			MenuItemMSP item = new MenuItemMSP("&Run", menuService.OnMenuItemClick) { ID = "Run", ActionClass = "ExpressionTestService", ActionMember = "Run" };
			ToolBarButtonEx button = new ToolBarButtonEx(CStateServiceProvider.Instance) { ActionClass = "ExpressionTestService", ActionMember = "Run", MenuItemRef = "Tools/Run" };
			try
			{
				NoReports(() =>
				{
					// The clone keeps the action, and the sender Run gets is a MenuItemMSP.
					item.Clone().PerformClick();
					// The button itself is the sender, and MenuItemClicked reports its MenuItemRef
					// as the FullID.
					menuService.OnToolbarItemClick(null, new ToolBarButtonClickEventArgs(button));
				});
				Assert.IsType<MenuItemMSP>(service.Senders[0]);
				Assert.Same(button, service.Senders[1]);
				Assert.Equal("Tools/Run", clicked[1].FullID);

				item.ActionMember = "Missing";
				// A missing member is reported rather than thrown, and Run is not called, so the
				// count stays 2.
				List<string> reported = UiTestHelper.RunClosingBoxes(() => item.PerformClick());
				Assert.Contains(reported, line => line.Contains("MissingMethodException") && line.Contains("Missing"));
				Assert.Equal(2, service.Senders.Count);
			}
			finally
			{
				// The provider instance outlives the test, so the handler must come off.
				menuService.MenuItemClicked -= clicked.Add;
			}
		}

		[Fact]
		public void ToolbarButtonMirrorsTheStatesOfItsMenuItem()
		{
			NoReports(() =>
			{
				CStateServiceProvider states = CStateServiceProvider.Instance;
				ToolBarButtonEx button = new ToolBarButtonEx(states, null) { MenuItemRef = "Edit/Copy", EnabledExpression = "state.MenuService_CopyEnabled", VisibleExpression = "!state.MenuService_CutEnabled", CheckedExpression = "MenuService_PasteEnabled" };

				states.SetState(new MenuService_CopyEnabled(true));
				states.SetState(new MenuService_CutEnabled(false));
				states.SetState(new MenuService_PasteEnabled(true));
				// CheckedExpression drives Pushed on a button.
				Assert.True(button.Enabled && button.Visible && button.Pushed);
				states.SetState(new MenuService_CopyEnabled(false));
				states.SetState(new MenuService_CutEnabled(true));
				states.SetState(new MenuService_PasteEnabled(false));
				Assert.False(button.Enabled || button.Visible || button.Pushed);
				states.SetState(new MenuService_CopyEnabled(true));
				// The disabled list is matched against the button's MenuItemRef.
				Application_DisabledMenuItems.Set("Edit/Copy");
				Assert.False(button.Enabled);
				Application_DisabledMenuItems.Reset();
				Assert.True(button.Enabled);

				// a released button no longer follows the states
				button.ReleaseSources();
				states.SetState(new MenuService_CopyEnabled(false));
				Assert.True(button.Enabled);
			});
		}

		[Fact]
		public void ToolbarBandsKeepTheirLayoutAndEnumerateAgain()
		{
			using (Form form = new Form())
			{
				ToolbarHandler handler = new ToolbarHandler(form);
				handler.Toolbars.Add(new ApplicationToolBarControl(null));
				handler.Toolbars.Add(new ActiveEditorToolBarControl(null));
				handler.Rebar.Bands[typeof(ApplicationToolBarControl).Name].Visible = false;
				string layout = handler.SaveLayout();

				ToolbarHandler restored = new ToolbarHandler(form);
				// Toolbars are added in the other order; LoadLayout puts back both the saved order
				// and the visibility.
				restored.Toolbars.Add(new ActiveEditorToolBarControl(null));
				restored.Toolbars.Add(new ApplicationToolBarControl(null));
				restored.LoadLayout(layout);

				Assert.False(restored.Rebar.Bands[typeof(ApplicationToolBarControl).Name].Visible);
				Assert.True(restored.Rebar.Bands[typeof(ActiveEditorToolBarControl).Name].Visible);
				// Bands are keyed by the toolbar type's name.
				Assert.Equal(new[] { typeof(ApplicationToolBarControl), typeof(ActiveEditorToolBarControl) }, restored.Toolbars.Cast<object>().Select(t => t.GetType()));
				Assert.Equal(2, restored.Toolbars.Cast<object>().Count());
			}
		}

		[Fact]
		public void ContextMenusCopyTheMainMenuItems()
		{
			NoReports(() =>
			{
				MenuServiceProvider menuService = MenuServiceProvider.Instance;
				MenuItemMSP edit = new MenuItemMSP("&Edit") { ID = "Edit" };
				edit.MenuItems.Add(new MenuItemMSP("Cu&t", Shortcut.CtrlX, menuService.OnMenuItemClick) { ID = "Cut", ActionClass = "MenuServiceProvider", ActionMember = "OnCutItem", EnabledExpression = "state.MenuService_CutEnabled" });
				menuService.MenuItems.Add(edit);
				TextBox text = new TextBox { Text = "a b" };
				try
				{
					// Selects "a ", so the cut leaves "b".
					text.Select(0, 2);
					// Setting the focused control recomputes the cut state.
					CStateServiceProvider.Instance.SetState(new Application_FocusedControl(text));
					MenuItemEx cut = menuService.CloneMainMenuItem("Edit/Cut");
					ToolStripItem item = menuService.GetContextItemByKey("Edit/Cut", true);

					Assert.Equal("Edit/Cut", cut.FullID);
					// With true the context item comes out bold.
					Assert.True(cut.Enabled && item.Enabled && item.Font.Bold);
					item.PerformClick();
					Assert.Equal("b", text.Text);
					// After the cut nothing is selected, so a fresh clone is disabled.
					Assert.False(menuService.CloneMainMenuItem("Edit/Cut").Enabled);
					Assert.Throws<Exception>(() => menuService.CloneMainMenuItem("Edit/Missing"));
					Assert.NotNull(new ContextMenuMSP().MenuItems);

					// the context menu of a rich text box opens on Shift+F10 and the Apps key only
					MenuKeysRichTextBox rich = new MenuKeysRichTextBox();
					rich.Press(Keys.OemCloseBrackets);
					rich.Press(Keys.Shift | Keys.F12);
					rich.Press(Keys.Apps);
					rich.Press(Keys.Shift | Keys.F10);
					// Only Apps and Shift+F10 count: 2 of the 4 presses.
					Assert.Equal(2, rich.Menus);
				}
				finally
				{
					// The shared main menu must lose the added Edit again for the other tests.
					menuService.MenuItems.Remove(edit);
				}
			});
		}

		[Fact]
		public void MenuItemOfAnAttributeHasItsHint()
		{
			// no document: File/Close is disabled and tells what it does
			MenuItemEx close = MenuServiceProvider.Instance.CloneMainMenuItem("File/Close");
			Assert.False(close.Enabled);
			Assert.Equal("Close project", close.HintText);
		}

		[Fact]
		public void ClickOnAnEmptyItemListIsNoCommand()
		{
			// without /debug View/Tool Windows lists nothing
			ToolStripMenuItem view = MenuServiceProvider.Instance.MainMenu.Controls.OfType<MenuStrip>().Single().Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "&View");
			NoReports(() =>
			{
				view.ShowDropDown();
				ToolStripMenuItem toolWindows = view.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == "&Tool Windows");
				// Clicking an item with no entries must raise no report.
				Assert.False(toolWindows.HasDropDownItems);
				toolWindows.PerformClick();
				view.HideDropDown();
			});
		}

		[Fact]
		public void StatusBarShowsTextsAndTheBusyStatus()
		{
			NoReports(() =>
			{
				StatusBarServiceProvider statusBar = StatusBarServiceProvider.Instance;

				Assert.Same(m_manager.Parent, statusBar.Statusbar.Parent);
				statusBar.StatusPanel.Text = "Saving...";
				Assert.Equal("Saving...", ((StatusBar)statusBar.Statusbar).Panels[0].Text);
				statusBar.ResetStatus();
				Assert.Equal("", statusBar.StatusPanel.Text);
				statusBar.BeginBusyStatus();
				statusBar.BeginBusyStatus();
				statusBar.EndBusyStatus();
				// Busy status is counted: after two Begins, one End leaves the wait cursor on.
				Assert.True(m_manager.Parent.UseWaitCursor);
				statusBar.EndBusyStatus();
				Assert.False(m_manager.Parent.UseWaitCursor);
			});
		}

		[Fact]
		public void CopyAndPasteGoThroughTheDtoFormat()
		{
			NoReports(() =>
			{
				MenuClipboardHelper clipboard = MenuServiceProvider.Instance.ClipboardHelper;
				DtoControl control = new DtoControl();
				CStateServiceProvider.Instance.SetState(new Application_FocusedControl(control));
				// A focused IDataSourceControl offering Copy and Move enables both copy and cut.
				Assert.True(CStateServiceProvider.Instance.GetState<MenuService_CopyEnabled>().Value);
				Assert.True(CStateServiceProvider.Instance.GetState<MenuService_CutEnabled>().Value);

				clipboard.OnCopyItem(null);
				Assert.True(CStateServiceProvider.Instance.GetState<MenuService_PasteEnabled>().Value);
				clipboard.OnPasteItem(null);

				// Paste transfers as Copy even though the source offers Move as well.
				Assert.Equal(DragDropEffects.Copy, control.Transferred.Effect);
				DataItem item = DtoHelper.DataItemsFromDataObject(control.Transferred.Data).Single();
				Assert.Equal("object1", item.ObjectId);
				Assert.Equal(DragDropEffects.Copy, item.RequestedOperation);

				// another type's data under the format, as another process may place it, is not built
				System.IO.MemoryStream foreign = new System.IO.MemoryStream();
				// Serialized data of a type other than the DTO, placed under the DTO format.
				new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(foreign, new Version(1, 0));
				Assert.Throws<System.Runtime.Serialization.SerializationException>(() => DtoHelper.DataItemsFromDataObject(new DataObject(DtoHelper.FormatName, foreign.ToArray())));
			});
		}

		[Fact]
		public void CutAndPasteWorkOnTheFocusedTextBox()
		{
			NoReports(() =>
			{
				MenuClipboardHelper clipboard = MenuServiceProvider.Instance.ClipboardHelper;
				TextBox source = new TextBox { Text = "cut this" }, target = new TextBox { Text = "here: " }, readOnly = new TextBox { ReadOnly = true };
				// Selects " this", leaving "cut".
				source.Select(3, 5);
				CStateServiceProvider.Instance.SetState(new Application_FocusedControl(source));
				Assert.True(CStateServiceProvider.Instance.GetState<MenuService_CutEnabled>().Value);

				clipboard.OnCutItem(null);
				Assert.Equal("cut", source.Text);
				// No selection is left, so cut is disabled.
				Assert.False(CStateServiceProvider.Instance.GetState<MenuService_CutEnabled>().Value);

				CStateServiceProvider.Instance.SetState(new Application_FocusedControl(readOnly));
				Assert.False(CStateServiceProvider.Instance.GetState<MenuService_PasteEnabled>().Value);
				CStateServiceProvider.Instance.SetState(new Application_FocusedControl(target));
				Assert.True(CStateServiceProvider.Instance.GetState<MenuService_PasteEnabled>().Value);
				// The caret goes at the end, so " this" follows "here: " and yields two spaces.
				target.Select(target.Text.Length, 0);
				clipboard.OnPasteItem(null);
				Assert.Equal("here:  this", target.Text);
			});
		}

		[Fact]
		public void TextSelectedInTheItemEditorCanBeCopiedAndCutWithTheToolbar()
		{
			NoReports(() =>
			{
				try
				{
					Assert.True(DocumentTests.OpenSample("<member id='item' notes='copy me'/>"));
					EditorWindow editor = EditorWindowsServiceProvider.Instance.OpenEditor(CDataAccessServiceProvider.Instance.DocumentPort.DocumentRoot.LoadChildren().Single());
					TextBox notes = editor.Controls.OfType<TextBox>().Single();
					notes.Select(0, 5);

					// The focused-control state follows the real focus only after messages are
					// pumped.
					Assert.True(UiTestHelper.PumpUntil(() => CStateServiceProvider.Instance.GetState<Application_FocusedControl>().Value == notes));
					Assert.True(CStateServiceProvider.Instance.GetState<MenuService_CopyEnabled>().Value);

					// a click on the toolbar's Cut: the toolbar takes no focus, so the cut goes to the notes
					Control toolbar = (Control)typeof(MenuServiceProvider).GetField("_ApplicationToolbar", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(MenuServiceProvider.Instance);
					ToolBarButtonEx cut = toolbar.Controls.OfType<ToolBar>().SelectMany(bar => bar.Buttons.OfType<ToolBarButtonEx>()).Single(button => button.MenuItemRef == "Edit/Cut");
					// lParam carries y in the high word and x in the low one, 2 pixels inside the
					// button; + binds before << and <<, before |.
					IntPtr at = (IntPtr)(cut.Rectangle.Top + 2 << 16 | cut.Rectangle.Left + 2);
					// Left button down and up, sent straight to WndProc so focus never moves to
					// the toolbar; wParam 1 marks the left button as held.
					foreach (int message in new[] { 0x201, 0x202 })
						typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(cut.Parent, new object[] { Message.Create(cut.Parent.Handle, message, (IntPtr)1, at) });
					// Cutting the selected "copy " leaves "me".
					Assert.Equal("me", notes.Text);
					// Cleared so CloseDocument meets no unsaved edit.
					editor.Dirty = false;
				}
				finally
				{
					CDataAccessServiceProvider.Instance.DocumentPort.CloseDocument();
				}
			});
		}

		[Fact]
		public void DragEffectsFollowCtrlAndShift()
		{
			DragDropEffects both = DragDropEffects.Copy | DragDropEffects.Move;
			// Shift gives Move over a Copy default, and other keys pressed with it are ignored.
			Assert.Equal(DragDropEffects.Move, DtoHelper.GetResultEffect(both, both, Keys.Shift | Keys.A, DragDropEffects.Copy));
			Assert.Equal(DragDropEffects.Copy, DtoHelper.GetResultEffect(both, both, Keys.Control, DragDropEffects.Move));
			Assert.Equal(DragDropEffects.Move, DtoHelper.GetResultEffect(both, both, Keys.None, DragDropEffects.Move));
		}
	}
}
