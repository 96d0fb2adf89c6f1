/*
 * Fills one rebar band with toolbar items defined in the registry. Buttons and separators go onto
 * an inner ToolBar, while custom controls created by reflection sit beside it as direct children.
 * Reload clears everything, builds the items for a package and context, sorts them and adds them,
 * then pushes the band's minimum width. MinimumSize computes that width by laying the children out
 * left to right. A button state change repaints the bar, and ToolBarControlItem pairs a reflected
 * control with its sort order.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using ComCtrlsNet;
using ELDENIA.ADK.UI.Services;

namespace ELDENIA.ADK.UI
{
	/// <summary>
	/// ToolBarControl hosts ToolBar's and ToolBarControlItem's not ToolbarButton's. 
	/// </summary>
	public class ToolBarControl : ToolbarBase
	{
		/// <summary>
		/// Hooked to every ToolBar that CreateToolbar makes; when null, button clicks are not
		/// wired.
		/// </summary>
		private ToolBarButtonClickEventHandler m_buttonClickHandler;

		public ToolBarControl(ToolBarButtonClickEventHandler OnClick)
		{
			m_buttonClickHandler = OnClick;
		}
		#region Sizing
		
		public void UpdateMinimumSize()
		{
			// With no band there is nowhere to push the width.
			if (this.Band != null)
				this.Band.MinWidth = this.MinimumSize.Width;
		}
		public override System.Drawing.Size MinimumSize
		{
			get
			{
				int minWidth = 0;
				
				// Each added child is brought to front at index 0, so walking from the highest
				// index down visits items in the order they were added. Each child is moved to the
				// running x offset, so reading this property repositions children. Example: a
				// control with a MinimumSize width of 60 added first, then a toolbar with three
				// 20-pixel buttons, gives x 0 and 60 and a width of 120.
				for (int i = this.Controls.Count-1; i >= 0; --i)		// bottom up
				{
					Control child = this.Controls[i];
					child.Location = new Point(minWidth, 0);	
					if (child is ToolBar && ((ToolBar)child).Buttons != null)
					{
						// We are a child toolbar so we are not ToolbarBase derived and cannot take the 
						// final sizing magic we need to get our buttons our size.  We have calculate the 
						// right final size and simulate MinimumSize.
						int childWidth = 0;
						// Sums the buttons' rectangle widths and sets that as the toolbar width,
						// so the toolbar is exactly as wide as its buttons.
						foreach (ToolBarButtonEx b in ((ToolBar)child).Buttons)
							childWidth += b.Rectangle.Width;
						child.Width = childWidth;
						minWidth += childWidth;
					}
					else
					{
						minWidth +=	child.MinimumSize.Width;
					}
				}
				return new Size(minWidth, base.MinimumSize.Height);
			}
			set { base.MinimumSize = value; }
		}
		
		#endregion
		
		private ToolBarGraphicsIcons CreateToolbar()
		{
			ToolBarGraphicsIcons tb = new ToolBarGraphicsIcons();
			tb.Dock = DockStyle.None;
			tb.Divider = false;
			tb.Appearance = ToolBarAppearance.Flat;
			tb.BorderStyle = BorderStyle.None;
			tb.ButtonSize = new Size(20, 20);
			tb.Wrappable = false;	// one row in its band (Mono wraps a toolbar exactly as wide as its buttons)
			if (m_buttonClickHandler != null)
				tb.ButtonClick += m_buttonClickHandler;
			tb.ImageList = GraphicsServiceProvider.Instance.ImageList;
			return tb;
		}

		internal void Reload(string PackageID, string ContextID, MenuResourceHelper ResHelp)
		{
			// Selects the toolbar node whose contextID matches, under the given package. A missing
			// node reaches the overload as null, which then only clears the bar.
			CRegistryNode toolBarRegNode = CRegistryServiceProvider.Instance.SelectSingleNode(
				String.Format("//{0}/{1}[@{2}='{3}']/{4}[@{5}='{6}']", 
				"applicationPackages", 
				"package", 
				"id",
				PackageID,
				"toolbar",
				"contextID",
				ContextID));
			Reload(toolBarRegNode, PackageID, ResHelp);
		}

		internal void Reload(CRegistryNode ToolBarRegNode, string PackageID, MenuResourceHelper ResHelp)
		{
			// Clears first, so a reload replaces items rather than appending them.
			RemoveAll();

			if (ToolBarRegNode != null)
			{
				ArrayList buttonsList = new ArrayList();

				foreach (CRegistryNode toolBarReg in ToolBarRegNode.SelectNodes("toolbarItem"))
				{
					// A failing item is reported and skipped, and the remaining items still load.
					try
					{
						CRegistryNode menuRegNode = null;
						
						string reference = toolBarReg.Attributes["reference"];
						if (reference == null || reference == "") reference = "-"; // No reference for separator
						// A missing order attribute converts to 0; non-numeric text throws and is
						// reported below.
						int order = Convert.ToInt32(toolBarReg.Attributes["order"]);
						string itemType = toolBarReg.Attributes["itemType"];

						switch (itemType)
						{
							case "Separator":
								menuRegNode = null;
								buttonsList.Add(ToolBarButtonEx.FromMenuRegNode(menuRegNode, reference, 
									order, itemType, toolBarReg.GetChildrenListValues("trigger"), 
									CStateServiceProvider.Instance, GraphicsServiceProvider.Instance, ResHelp));
								break;
							case "Control":
								buttonsList.Add(ToolBarControlItem.FromRegNode(toolBarReg, order));
								break;
							default:
								// The reference is a slash-separated path of menu item ids; for
								// example, File/Open becomes
								// mainMenu/menuItem[@id='File']/menuItem[@id='Open'] under this
								// package.
								string[] menuPathParts = reference.Split('/');
								string query = String.Format("//{0}/{1}[@{2}='{3}']/{4}", 
									"applicationPackages", 
									"package", 
									"id",
									PackageID,
									"mainMenu");

								foreach(string pathPart  in menuPathParts)
									query += String.Format("/{0}[@{1}='{2}']", "menuItem", "id", pathPart);

								menuRegNode = CRegistryServiceProvider.Instance.SelectSingleNode(query);
								// When this package's main menu lacks the path, the same path is
								// tried under the package with id Application. If that also
								// misses, the button is built from a null node.
								if (menuRegNode == null)
								{
									query = String.Format("//{0}/{1}[@{2}='{3}']/{4}", 
										"applicationPackages", 
										"package", 
										"id",
										"Application",
										"mainMenu");

									foreach(string pathPart  in menuPathParts)
										query += String.Format("/{0}[@{1}='{2}']", "menuItem", "id", pathPart);

									menuRegNode = CRegistryServiceProvider.Instance.SelectSingleNode(query);
								}

								buttonsList.Add(ToolBarButtonEx.FromMenuRegNode(menuRegNode, reference, order, itemType, toolBarReg.GetChildrenListValues("trigger"), CStateServiceProvider.Instance, GraphicsServiceProvider.Instance, ResHelp));
								break;
						}
					}
					catch (Exception ex)
					{
						CReports.ReportError(this, ex);
					}
				}

				if (buttonsList.Count > 0)
				{
					// Sort relies on each item's IComparable; ToolBarControlItem ranks by Order.
					// ArrayList.Sort is not stable, so items with equal orders may come out in any
					// order.
					buttonsList.Sort();

					foreach(IToolBarControlItem controlItem in buttonsList)
					{
						if (controlItem is ToolBarButtonEx)
						{
							ToolBarButtonEx button = (ToolBarButtonEx)controlItem;
							ToolBar toolBar = this.GetToolBar();
							toolBar.Buttons.Add(button);
							// RemoveAll unsubscribes this same handler before the button is
							// discarded.
							button.StateChange += new EventHandler(ToolbarButtonStateChangeHandler);
						}
						else if (controlItem is ToolBarControlItem)
						{
							Control control = ((ToolBarControlItem)controlItem).Control;
							
							Controls.Add(control);
							control.BringToFront();
						}
					}

					this.UpdateMinimumSize();
				}
			}
		}
				
		public void RemoveAll()
		{
			// Always takes index 0, because disposing a control removes it from its parent's
			// Controls, and that is what ends the loop.
			while(Controls.Count > 0)
			{
				Control ctrl = Controls[0];
				if (ctrl is ToolBar)
				{
					// Detaches each button and releases its sources before the toolbar is
					// disposed, going last to first so that RemoveAt does not shift pending
					// indexes.
					for (int i =	((ToolBar) ctrl).Buttons.Count-1; i >= 0; --i)
					{
						ToolBarButtonEx button = ((ToolBar) ctrl).Buttons[i] as ToolBarButtonEx;
						if (button != null)
						{
							button.StateChange -= new EventHandler(ToolbarButtonStateChangeHandler);
							button.ReleaseSources();
						}
						((ToolBar) ctrl).Buttons.RemoveAt(i);
					}
				}
				ctrl.Dispose();
			}
			UpdateMinimumSize();
		}

		protected ToolBar GetToolBar()
		{
			ToolBar toolBar = null;
			// A ToolBar is reused only while it sits at Controls[0]. After a custom control has
			// been brought to front, the next button gets a new ToolBar, which is itself brought
			// to index 0.
			if(Controls.Count > 0 && Controls[0] is ToolBar)
			{
				toolBar = (ToolBar) Controls[0];
			}
			else
			{
				toolBar = CreateToolbar();
				this.Controls.Add(toolBar);
				toolBar.BringToFront();
			}
			return toolBar;
		}

		public void AddButton(ToolBarButtonEx Button)
		{
			ToolBar toolBar = this.GetToolBar();
			toolBar.Buttons.Add(Button);
			UpdateMinimumSize();
			Button.StateChange += new EventHandler(ToolbarButtonStateChangeHandler);
		}

		public void AddButtons(ToolBarButtonEx[] Buttons)
		{
			if (Buttons != null)
			{
				// All the buttons go onto one ToolBar in a single AddRange, and a null array is
				// ignored.
				GetToolBar().Buttons.AddRange(Buttons);
				UpdateMinimumSize();
				
				foreach (ToolBarButtonEx button in Buttons)
					button.StateChange += new EventHandler(ToolbarButtonStateChangeHandler);
			}
		}

		public void AddControl(ToolBarControlItem ctrl)
		{
			this.Controls.Add(ctrl.Control);
			ctrl.Control.BringToFront();
			UpdateMinimumSize();
		}

		internal void UpdateCultureInfo(MenuResourceHelper ResHelp)
		{
			// Only buttons inside ToolBar children are refreshed; custom controls keep their
			// texts.
			foreach (Control ctrl in this.Controls)
			{
				if (ctrl is ToolBar)
				{
					foreach (ToolBarButtonEx tbb in ((ToolBar) ctrl).Buttons)
						tbb.UpdateCultureInfo();
				}
			}
		}

		/// <summary>
		/// Puts each button, and each non-toolbar control, on its own line separated by CRLF, in
		/// Controls order.
		/// </summary>
		public override string ToString()
		{
			string description = "";

			foreach (Control ctrl in this.Controls)
			{
				if (ctrl is ToolBar)
				{
					foreach (ToolBarButton button in ((ToolBar) ctrl).Buttons)
					{
						if (description != "")
							description += "\r\n";
						description += button.ToString();
					}
				}
				else
				{
					if (description != "")
						description += "\r\n";
					description += ctrl.ToString();
				}			
			}			
			return description;
		}
		
		protected void ToolbarButtonStateChangeHandler(object sender, System.EventArgs args)
		{
			this.Invalidate();
			this.Refresh();
		}
	}

	public class ApplicationToolBarControl : ToolBarControl
	{
		public ApplicationToolBarControl(ToolBarButtonClickEventHandler OnClick) : base (OnClick)
		{}
	}

	public class ActivePackageToolBarControl : ToolBarControl
	{
		public ActivePackageToolBarControl(ToolBarButtonClickEventHandler OnClick) : base (OnClick)
		{}
	}

	public class SolutionPackageToolBarControl : ToolBarControl
	{
		public SolutionPackageToolBarControl(ToolBarButtonClickEventHandler OnClick) : base (OnClick)
		{}
	}

	public class ActiveEditorToolBarControl : ToolBarControl
	{
		public ActiveEditorToolBarControl(ToolBarButtonClickEventHandler OnClick) : base (OnClick)
		{}
	}

	/// <summary>
	/// Wraps a control created by reflection from a registry node, together with its position among
	/// the toolbar items.
	/// </summary>
	public class ToolBarControlItem : IComparable, IToolBarControlItem
	{
		/// <summary>
		/// Creates a custom ToolBarControlItem from the specified Registry node. 
		/// </summary>
		internal static ToolBarControlItem FromRegNode(CRegistryNode RegNode, int ButtonOrder)
		{
			ToolBarControlItem item = new ToolBarControlItem();

			string assemblyPath = RegNode.Attributes["assembly"];
			string assemblyClass = RegNode.Attributes["class"];
			Type assemblyType = ReflectionHelper.GetTypeFromAssembly(assemblyPath, assemblyClass);

			// The named type needs a public parameterless constructor and must derive from
			// Control, or this throws. Reload's catch reports the error and skips the item.
			Control controlItem = (Control)Activator.CreateInstance(assemblyType);
			controlItem.Tag = item;
			item.Control = controlItem;
			item.Order = ButtonOrder;

			return item;
		}

		public Control Control{get; private set;}

		public int CompareTo(object obj)
		{
			IToolBarControlItem item = obj as IToolBarControlItem;
			// A non-item compares as equal. Otherwise items rank by ascending Order, so an order
			// of 3 sorts before 5.
			if (item==null) return 0;

			if (this.Order < item.Order)	return -1;
			else if (this.Order == item.Order) return 0;
			else if (this.Order > item.Order) return 1;
			return 0;
		}

		public int Order{get; private set;}

		// Default values
		protected string _defaultToolTipText = "";
		protected string _toolTipResourceKey = "";
	}
}
