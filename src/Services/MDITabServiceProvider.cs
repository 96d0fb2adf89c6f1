/*
 * Adds a tab strip to the service manager's parent form and keeps one tab per registered MDI
 * child. addWindow adds a tab and hooks the form's text, dispose and focus events. Focus and MDI
 * activation select the tab of the active editor window, and disposal removes it. TabControlEx
 * keeps an ArrayList of forms parallel to TabControlCore's tab items, so entry i in windows is tab
 * i; every add, remove and swap must update both in step. Picking a tab activates its form, and a
 * tab removed in the core asks its editor to close and restores it if the editor stays open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Editors;
using ComCtrlsNet;

namespace ELDENIA.ADK.UI.Services
{
	[ServiceProviderAttribute(ServiceStartup.OnApplicationInitialize)]
	public class MDITabServiceProvider : IDisposable
	{
		#region Private Members
		
		CServiceManager m_manager;
		
		#endregion

		/// <summary>
		/// Any failure is reported, and construction ends with whatever was set up so far.
		/// </summary>
		public MDITabServiceProvider()
		{
			try
			{
				m_manager = CServiceManager.Instance;

				m_manager.Parent.SuspendLayout();

				tc = new TabControlEx(TabsPositionType.Right);
				tc.Dock = DockStyle.Top;
				m_manager.Parent.Controls.Add(tc);
				tc.BringToFront();

				m_manager.Parent.MdiChildActivate += new EventHandler(mdiChildFocus);
				tc.MouseUp += new MouseEventHandler(TabControl_MouseUp);

				m_manager.Parent.ResumeLayout(true);
			}
			catch (Exception e)
			{
				CReports.ReportError(e);
			}
		}

		#region IDisposable Members

			/// <summary>
			/// The strip is removed from the parent before it is disposed, so the parent keeps no
			/// disposed child.
			/// </summary>
			void IDisposable.Dispose()
			{
				m_manager.Parent.MdiChildActivate -= new EventHandler(mdiChildFocus);
				m_manager.Parent.Controls.Remove(tc);

				tc.Dispose();				
			}
			#endregion //IDisposable interface implementation

		#region Controls

		TabControlEx tc;
		public TabControlEx TabControl
		{
			get { return tc; }
		}

		#endregion

		#region Events

		private void TabControl_MouseUp(object sender, MouseEventArgs e)
		{
		}

		private void OnCloseEditor(object Source, EventArgs e)
		{
			((EditorWindow)tc.ActiveEditor).CloseEditor(true);
		}

		#endregion

		#region Public functions

		public void addWindow(Form form)
		{
			try
			{
				TabControl.addWindow(form);
				form.TextChanged += new EventHandler(textChanged);
				form.Disposed += new EventHandler(mdiChildDisposed);
				// Mono raises no MdiChildActivate for a child activated by a click, nor Activated once a click outside
				// the MDI area (the tab strip) skipped its Deactivate; GotFocus comes each time
				form.GotFocus += new EventHandler(mdiChildFocus);
			}
			catch (Exception e)
			{
				CReports.ReportError(e);
			}
		}

		/// <summary>
		/// Only TextChanged is unhooked. If the form is disposed later, mdiChildDisposed finds no
		/// entry in the tab control, and that removal does nothing.
		/// </summary>
		public void removeWindow(Form form)
		{
			try
			{
				form.TextChanged -= new EventHandler(textChanged);
				TabControl.removeWindow(form);
			}
			catch (Exception e)
			{
				CReports.ReportError(e);
			}
		}

		public void focusWindow(Form form)
		{
			try
			{
				TabControl.focusWindow(form);
			}
			catch (Exception e)
			{
				CReports.ReportError(e);
			}
		}

		public Form ActiveEditor
		{
			get
			{
				return TabControl.ActiveEditor;
			}
		}
		#endregion

		#region WindowsForm Events

		private void textChanged(object sender, EventArgs e)
		{ 
			try
			{
				Form form = (Form)sender;
				tc.changeText(form);
			}
			catch (Exception ex)
			{
				CReports.ReportError(ex);
			}
		}

		/// <summary>
		/// The sender is ignored: the tab chosen is the editor service's active editor window, and
		/// with none, the selection stays as it is.
		/// </summary>
		private void mdiChildFocus(object sender, EventArgs e)
		{
			try
			{
				EditorWindowsServiceProvider editorWindows = (EditorWindowsServiceProvider)m_manager.Services[typeof(EditorWindowsServiceProvider)];
				if(editorWindows.ActiveEditorWindow!=null)
					tc.focusWindow(editorWindows.ActiveEditorWindow); 
			}
			catch (Exception ex)
			{
				CReports.ReportError(ex);
			}
		}

		/// <summary>
		/// The handler detaches itself from the form before removing its tab.
		/// </summary>
		private void mdiChildDisposed(object sender, EventArgs e)
		{
			try
			{
				Form form = (Form)sender;
				form.Disposed -= new EventHandler(mdiChildDisposed);
				tc.removeWindow(form);
			}
			catch (Exception ex)
			{
				CReports.ReportError(ex);
			}
		}
		#endregion

		#region static
		/// <summary>
		/// Looked up in the service manager's registry on each call rather than held in a static
		/// field.
		/// </summary>
		public static MDITabServiceProvider Instance
		{
			get
			{
				return (MDITabServiceProvider)CServiceManager.Instance.Services[typeof(MDITabServiceProvider)];
			}
		}
		#endregion
	}

	public class TabControlEx : Control
	{
		#region Control variables
		TabControlCore tabCore;
		System.Collections.ArrayList windows;
		System.ComponentModel.IContainer components;
		#endregion
		#region Constructors
		/// <summary>
		/// InitializeComponent must run before the handlers are attached, because it creates
		/// tabCore. The styles double-buffer painting and keep the strip from taking focus.
		/// </summary>
		public TabControlEx(TabsPositionType tabsPosition)
		{
			try
			{
				SetStyle(ControlStyles.DoubleBuffer, true);
				SetStyle(ControlStyles.AllPaintingInWmPaint , true);  
				SetStyle(ControlStyles.UserPaint, true);
				SetStyle(ControlStyles.Selectable, false);              
				this.windows = new System.Collections.ArrayList();
		
				InitializeComponent();
			
				this.tabCore.SelectedTabItemChanged += new ComCtrlsNet.TabChangedEventHandler(this.tabChanged);
				this.tabCore.TabItemRemoved += new TabRemovedEventHandler(tabRemoved);
				this.tabCore.TabSwapped += new TabSwappedEventHandler(tabSwapped);
			}
			catch (Exception e)
			{
				CReports.ReportError(e);
			}
		}

		public TabControlEx() : this(TabsPositionType.Top)
		{
		}
		#endregion

		#region Component Designer generated code
	
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			//
			// tabCore
			//
			this.tabCore = new ComCtrlsNet.TabControlCore();
			this.tabCore.Dock = System.Windows.Forms.DockStyle.Fill;
			//
			// TabControlEx
			//
			this.SuspendLayout();
			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.tabCore});
			this.Name = "TabControlEx";
			this.Size = new System.Drawing.Size(400, 24);
			this.ResumeLayout(false);
		}
		#endregion
		#region Custom properties
		public TabsPositionType TabsPosition
		{
			get
			{
				return this.tabCore.TabsPosition;
			}
			set
			{
				this.tabCore.TabsPosition = value;
			}
		}

		public bool TabsShrinking
		{
			get
			{
				return this.tabCore.TabsShrinking;
			}
			set
			{
				this.tabCore.TabsShrinking = value;
			}
		}

		public bool ActiveBold
		{
			get
			{
				return this.tabCore.ActiveBold;
			}
			set
			{
				this.tabCore.ActiveBold = value;
			}
		}
		#endregion
		#region Read-only properties
		/// <summary>
		/// Indexes windows by the core's active tab, which depends on the two lists staying
		/// aligned.
		/// </summary>
		public Form ActiveEditor
		{
			get
			{
				return (Form)windows[tabCore.ActiveTabItem];
			}
		}

		public int TabsCount
		{
			get
			{
				return windows.Count;
			}
		}

		public int ActiveTabIndex
		{
			get
			{
				return this.tabCore.ActiveTabItem;
			}
		}
		#endregion

		#region Public functions
		public string GetTabName(int tabIndex)
		{
			return ((Form)windows[tabIndex]).Text;
		}

		/// <summary>
		/// Assumes tab button i is child i of TabCoreInternal.
		/// </summary>
		public Rectangle GetTabRectangle(int tabIndex)
		{
			Control tabItemButton = tabCore.TabCoreInternal.Controls[tabIndex];
			return new Rectangle(tabItemButton.Location, tabItemButton.Size);
		}
		#endregion
		#region Public events
		/// <summary>
		/// Forwards to tabCore, which fills this control, so clicks on the tabs reach the
		/// subscribers.
		/// </summary>
		public new event MouseEventHandler MouseUp
		{
			add
			{
				this.tabCore.MouseUp += value;
			}
			remove
			{
				this.tabCore.MouseUp -= value;
			}
		}
		#endregion
		#region TabControlEx functions
		/// <summary>
		/// The form is appended before its tab so both lists grow at the same index. Only
		/// ArgumentException is reported here; any other exception reaches the caller.
		/// </summary>
		public void addWindow(Form window)
		{
			try
			{
				//create new tab:
				Icon icon = window.Icon;
				Bitmap bitmap = System.Drawing.Bitmap.FromHicon(icon.Handle);
				
				//add new tab:
				this.windows.Add(window);
				this.tabCore.addTabItem(bitmap, window.Text);
			}
			catch (ArgumentException e)
			{
				CReports.ReportError(e);
			}
		}
		
		/// <summary>
		/// The index is read before removal; a form that is not present gives -1, so a second
		/// removal does nothing.
		/// </summary>
		public void removeWindow(Form window)
		{
			try
			{
				//search the tab:
				int index = this.windows.IndexOf(window);
				if(index!=-1)
				{
					//remove tab:
					this.windows.Remove(window);
					this.tabCore.removeTabItem(index);
				}
			}
			catch (ArgumentException e)
			{
				CReports.ReportError(e);
			}
		}

		public void focusWindow(Form window)
		{
			try
			{
				//search the tab:
				int tabIdx = this.windows.IndexOf(window);
				if (tabIdx>=0 && tabIdx<this.tabCore.TabItems.Count)
				{
					//activate the tab:
					this.tabCore.ActiveTabItem = tabIdx;
				}
			}
			catch (ArgumentException e)
			{
				CReports.ReportError(e);
			}
		}

		public void changeText (Form window)
		{
			int tabIdx = this.windows.IndexOf(window);
			//search the tab:
			if (tabIdx>=0 && tabIdx<this.tabCore.TabItems.Count)
			{
				//rename the tab:
				((Control)((TabControlCoreItem)tabCore.TabItems[tabIdx])).Text = window.Text;
			}
		}

		#endregion

		#region TabControlEx events

		private void tabChanged(int oldIndex, int newIndex)
		{
			((Form)windows[newIndex]).Activate();
		}

		/// <summary>
		/// The entry is dropped first so windows matches the core again. If CloseEditor returns
		/// false, the form is re-added as a new last tab and focused.
		/// </summary>
		private void tabRemoved(int index)
		{
			// the tab is gone already: a closed editor finds no tab to remove, a kept one gets a new tab
			Form window = (Form)windows[index];
			windows.RemoveAt(index);
			if (!((EditorWindow)window).CloseEditor(true))
			{
				addWindow(window);
				focusWindow(window);
			}
		}

		/// <summary>
		/// Invalid or equal indices are ignored. Swapping 0 and 2 in [A,B,C] goes [B,C], then
		/// [C,B,C], then [C,B], then [C,B,A].
		/// </summary>
		private void tabSwapped(int idx1, int idx2)
		{
			if(idx1>=0 && idx1<windows.Count &&
				idx2>=0 && idx2<windows.Count &&
				idx1!=idx2)
			{
				//bring the windows:
				Form w1 = (Form)windows[idx1];
				Form w2 = (Form)windows[idx2];
				windows.RemoveAt(idx1);
				windows.Insert(idx1, w2);
				windows.RemoveAt(idx2);
				windows.Insert(idx2, w1);
			}
		}
		#endregion
	}
}
