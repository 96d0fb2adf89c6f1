// Stand-in for the WindowStyles docking manager, built on plain Windows Forms.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace WindowStyles
{
	/// <summary>
	/// Docks window areas in boards beside the MDI area of the parent form; the areas of one board are its tabs.
	/// </summary>
	public class DockingManager
	{
		private readonly List<WindowBoard> m_boards = new List<WindowBoard>();
		private readonly WindowAreaCollection m_areas = new WindowAreaCollection();
		private Form m_parentForm;
		private Control m_frontControl;
		private Control m_backControl;

		public DockingManager() { }

		/// <summary>
		/// Adds an area, shown as a tab of the first board.
		/// </summary>
		public WindowArea AddArea(string areaId, string caption, Bitmap icon, Control content)
		{
			WindowArea area = new WindowArea(areaId, caption, icon, content);
			m_areas.Add(area);
			area.Place(m_boards.Count > 0 ? m_boards[0] : AddBoard(), true);
			return area;
		}

		/// <summary>
		/// Places the areas as the layout says: boards by position, with side and size; areas by id, open or hidden.
		/// </summary>
		public void LoadLayoutFromXmlNode(XmlNode node)
		{
			int index = 0;
			foreach (XmlElement boardNode in node.SelectNodes("descendant-or-self::board"))
			{
				WindowBoard board = index < m_boards.Count ? m_boards[index] : AddBoard();
				index++;
				board.Dock = board.Splitter.Dock = (DockStyle)Enum.Parse(typeof(DockStyle), boardNode.GetAttribute("dock"));
				board.Width = board.Height = int.Parse(boardNode.GetAttribute("size"));
				foreach (XmlElement areaNode in boardNode.SelectNodes("area"))
				{
					WindowArea area = m_areas[areaNode.GetAttribute("id")];
					if (area != null)
						area.Place(board, areaNode.GetAttribute("visible") == "true");
				}
				WindowArea selected = m_areas[boardNode.GetAttribute("selected")];
				if (selected != null && selected.ParentBoard == board && selected.IsOpen)
					selected.ActivateArea();
			}
			Arrange();
		}

		/// <summary>
		/// The layout of the boards and their areas.
		/// </summary>
		public XmlNode SaveLayoutToXmlNode()
		{
			XmlDocument doc = new XmlDocument();
			XmlElement root = (XmlElement)doc.AppendChild(doc.CreateElement("dockingLayout"));
			foreach (WindowBoard board in m_boards)
			{
				XmlElement boardNode = (XmlElement)root.AppendChild(doc.CreateElement("board"));
				boardNode.SetAttribute("dock", board.Dock.ToString());
				boardNode.SetAttribute("size", (board.Dock == DockStyle.Left || board.Dock == DockStyle.Right ? board.Width : board.Height).ToString());
				boardNode.SetAttribute("selected", board.Tabs.SelectedArea == null ? "" : board.Tabs.SelectedArea.AreaId);
				foreach (WindowArea area in m_areas.Areas)
				{
					if (area.ParentBoard == board)
					{
						XmlElement areaNode = (XmlElement)boardNode.AppendChild(doc.CreateElement("area"));
						areaNode.SetAttribute("id", area.AreaId);
						areaNode.SetAttribute("visible", area.IsOpen ? "true" : "false");
					}
				}
			}
			return root;
		}

		public Form ParentForm
		{
			get { return m_parentForm; }
			set { m_parentForm = value; Arrange(); }
		}

		public Control FrontControl
		{
			get { return m_frontControl; }
			set { m_frontControl = value; Arrange(); }
		}

		public Control BackControl
		{
			get { return m_backControl; }
			set { m_backControl = value; Arrange(); }
		}

		public WindowAreaCollection AllAreas
		{
			get { return m_areas; }
		}

		private WindowBoard AddBoard()
		{
			WindowBoard board = new WindowBoard();
			m_boards.Add(board);
			Arrange();
			return board;
		}

		/// <summary>
		/// Puts the boards in the parent form in front of its bars (so the back control and the other bars dock
		/// before them), and the MDI area and the front control in front of the boards.
		/// </summary>
		private void Arrange()
		{
			if (m_parentForm == null)
				return;
			foreach (WindowBoard board in m_boards)
			{
				m_parentForm.Controls.Add(board);
				m_parentForm.Controls.Add(board.Splitter);
				board.BringToFront();
				board.Splitter.BringToFront();
			}
			foreach (Control control in new Control[] { m_parentForm.Controls.OfType<MdiClient>().FirstOrDefault(), m_frontControl })
				if (control != null && control.Parent == m_parentForm)
					control.BringToFront();
		}
	}

	/// <summary>
	/// The tabs of a board, one per open area.
	/// </summary>
	public class TabArea : TabControl
	{
		public WindowArea SelectedArea
		{
			get { return TabCount == 0 || SelectedTab == null ? null : (WindowArea)SelectedTab.Tag; }
		}
	}

	/// <summary>
	/// A window that the docking manager shows in a board.
	/// </summary>
	public class WindowArea
	{
		private readonly TabPage m_page = new TabPage();
		private readonly Control m_content;
		private readonly Bitmap m_icon;
		private string m_caption;
		private WindowBoard m_board;

		internal WindowArea(string areaId, string caption, Bitmap icon, Control content)
		{
			AreaId = areaId;
			m_content = content;
			m_page.Tag = this;
			m_page.Text = m_caption = caption;
			m_page.ImageKey = areaId;
			m_icon = icon;
			content.Dock = DockStyle.Fill;
			m_page.Controls.Add(content);
			// shown again when its tab is brought to front
			content.VisibleChanged += delegate { if (m_content.Visible && IsOpen && AreaShown != null) AreaShown(this, EventArgs.Empty); };
		}

		public void ActivateArea()
		{
			ShowArea();
			m_board.Tabs.SelectedTab = m_page;
		}

		public void ShowArea()
		{
			Place(m_board, true);
		}

		public void HideArea()
		{
			Place(m_board, false);
		}

		public string AreaId { get; private set; }

		public string AreaCaption
		{
			get { return m_caption; }
			set
			{
				m_caption = value;
				if (m_board != null)
					m_board.UpdateTitle();
			}
		}

		public string AreaName
		{
			get { return m_page.Text; }
			set { m_page.Text = value; }
		}

		public TabArea ParentTabArea
		{
			get { return m_board == null ? null : m_board.Tabs; }
		}

		public WindowBoard ParentBoard
		{
			get { return m_board; }
		}

		internal bool IsOpen
		{
			get { return m_page.Parent != null; }
		}

		public event EventHandler AreaClosed;
		public event EventHandler AreaShown;
		public event EventHandler ParentBoardChanged;

		/// <summary>
		/// Puts the area into the board as an open tab, or keeps it there hidden; null takes it out of the boards.
		/// </summary>
		internal void Place(WindowBoard board, bool open)
		{
			bool wasOpen = IsOpen;
			WindowBoard old = m_board;
			if (board == old && open == wasOpen)
				return;
			if (wasOpen)
				old.Tabs.TabPages.Remove(m_page);
			m_board = board;
			if (open && m_icon != null && !board.Tabs.ImageList.Images.ContainsKey(AreaId))
				board.Tabs.ImageList.Images.Add(AreaId, m_icon);
			if (open)
				board.Tabs.TabPages.Add(m_page);
			if (old != null)
				old.UpdateTitle();
			if (board != null)
				board.UpdateTitle();
			if (board != old && ParentBoardChanged != null)
				ParentBoardChanged(this, EventArgs.Empty);
			EventHandler changed = open ? AreaShown : AreaClosed;
			if (open != wasOpen && changed != null)
				changed(this, EventArgs.Empty);
		}

		internal void Release()
		{
			Place(null, false);
			m_page.Controls.Remove(m_content);
			m_page.Dispose();
		}
	}

	/// <summary>
	/// The areas of a docking manager by id.
	/// </summary>
	public class WindowAreaCollection
	{
		private readonly List<WindowArea> m_areas = new List<WindowArea>();

		internal void Add(WindowArea area)
		{
			m_areas.Add(area);
		}

		internal IEnumerable<WindowArea> Areas
		{
			get { return m_areas; }
		}

		public void Remove(WindowArea area)
		{
			m_areas.Remove(area);
			area.Release();
		}

		public void Clear()
		{
			while (m_areas.Count > 0)
				Remove(m_areas[0]);
		}

		public WindowArea this[string areaId]
		{
			get { return m_areas.Find(a => a.AreaId == areaId); }
		}
	}

	/// <summary>
	/// A docked panel with a title bar, a splitter and the tabs of its areas; hidden while no area is open.
	/// </summary>
	public class WindowBoard : Panel
	{
		private readonly Label m_title = new Label();

		internal WindowBoard()
		{
			Dock = DockStyle.Right;
			Width = 250;
			Splitter = new Splitter { Dock = Dock };
			Tabs = new TabArea { Dock = DockStyle.Fill, ImageList = new ImageList() };
			Tabs.SelectedIndexChanged += delegate { UpdateTitle(); };
			Button close = new Button { Text = "\u00d7", Dock = DockStyle.Right, Width = 22, FlatStyle = FlatStyle.Flat };
			close.Click += delegate { if (Tabs.SelectedArea != null) Tabs.SelectedArea.HideArea(); };
			Panel titleBar = new Panel { Dock = DockStyle.Top, Height = 22, BackColor = SystemColors.ActiveCaption };
			m_title.Dock = DockStyle.Fill;
			m_title.TextAlign = ContentAlignment.MiddleLeft;
			m_title.ForeColor = SystemColors.ActiveCaptionText;
			titleBar.Controls.Add(m_title);
			titleBar.Controls.Add(close);
			Controls.Add(Tabs);
			Controls.Add(titleBar);
			UpdateTitle();
		}

		public Form ParentForm
		{
			get { return FindForm(); }
		}

		internal Splitter Splitter { get; private set; }

		internal TabArea Tabs { get; private set; }

		internal void UpdateTitle()
		{
			m_title.Text = Tabs.SelectedArea == null ? "" : Tabs.SelectedArea.AreaCaption;
			Visible = Splitter.Visible = Tabs.TabCount > 0;
		}
	}
}
